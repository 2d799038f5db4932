internal partial class Module1
{
    /// <summary>
    /// Type ids returned by getTypeId, one distinct value for each type.
    /// </summary>
    internal static int jc = 1;
    internal static int qj = 2;
    internal static int tf = 3;
    internal static int kl = 4;
    internal static int qc = 5;
    internal static int nx = 6;
    internal static int kt = 7;
    internal static int np = 8;
    internal static int js = 9;
    internal static int iy = 10;
    internal static int jh = 11;
    internal static int qw = 12;
    internal static int mr = 13;
    internal static int jt = 14;
}
