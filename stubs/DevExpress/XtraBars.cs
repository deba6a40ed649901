// Stand-in for DevExpress.XtraBars and DevExpress.XtraBars.Metro: BatchResolver imports both namespaces and
// uses nothing from them, so each holds one empty type that lets the imports resolve.
namespace DevExpress.XtraBars
{
    public static class XtraBarsStandIn
    {
    }
}

namespace DevExpress.XtraBars.Metro
{
    public static class XtraBarsMetroStandIn
    {
    }
}
