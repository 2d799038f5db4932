using System.Runtime.InteropServices;

/// <summary>
/// A reference-counted native object; its reference count is the int at offset 4.
/// </summary>
public struct RefObj
{
}

/// <summary>
/// The native window of the Replay interface, handed to replay.show and replay.hide.
/// </summary>
public struct WindowHandle
{
}

/// <summary>
/// The native playback of a replay log.
/// </summary>
public struct Playback
{
}

/// <summary>
/// Writes a replay log as XML.
/// </summary>
public struct XmlLogSaver
{
}

namespace sfs
{
    /// <summary>
    /// The native SmartFox client; sendRequest keeps a float at offset 16.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 20)]
    public struct SFSClient
    {
    }

    /// <summary>
    /// Holds a GCHandle, as an int, of the managed SFSObject it wraps.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    public struct SFSObjectWrapper
    {
    }

    public struct SFSArrayWrapper
    {
    }

    public struct SFSBaseData
    {
    }
}

namespace b
{
    public struct ae { }
    public struct am { }
    public struct an { }
    public struct ao { }
    public struct bg { }
    public struct bh { }
    public struct bk { }
    public struct bl { }
    public struct bn { }
    public struct bo { }
    public struct bp { }
    public struct bq { }
    public struct br { }
    public struct bs { }
    public struct bt { }
    public struct bu { }
    public struct bv { }
    public struct bw { }
    public struct bx { }
    public struct bz { }
    public struct ca { }
    public struct cm { }
    public struct cn { }
    public struct cq { }
    public struct cr { }
    public struct cs { }
    public struct ct { }
    public struct cu { }
    public struct cv { }
    public struct cw { }
    public struct cx { }
    public struct cy { }
    public struct cz { }
    public struct da { }
    public struct db { }
    public struct dc { }
    public struct dd { }
    public struct de { }
    public struct df
    {
        public struct _Bxty { }
    }
    public struct dg { }
    public struct dh { }
    public struct dk { }
    public struct dm { }
    public struct dp { }
    public struct du { }
    public struct dv { }
    public struct dy { }
    public struct eg { }
    public struct gn { }
    public struct go { }
    public struct gp { }
    public struct gq { }
    public struct gs { }
    public struct hg { }
    public struct hh { }

    /// <summary>
    /// A slot holding a GCHandle, as an int.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    public struct hc { }
}
