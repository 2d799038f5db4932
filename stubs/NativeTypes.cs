// Stand-in: the native libraries' types that Module1 names (the C runtime, pugixml, the C++
// streams and the engine). They are opaque here; only their addresses are passed on.
using System.Runtime.InteropServices;

public struct _EXCEPTION_POINTERS { }
public struct _s__ThrowInfo { }
public struct __std_exception_data { }

/// <summary>
/// A GUID as the native side lays it out.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 16)]
public struct _GUID { }

namespace pugi
{
    public struct xml_document { }
    public struct xml_node { }
    public struct xml_parse_result { }
    public struct xml_encoding { }
}

namespace std
{
    public struct ios_base { }
}

namespace sys
{
    public struct MsgReceiver { }
    public struct MsgBase { }
    public struct File { }
    public struct EngineSDL { }
    public struct SimpleDataEvents
    {
        public struct Event { }
    }
}

namespace sys.msg
{
    public struct MsgUpdate { }
}
