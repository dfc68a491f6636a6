namespace ixroza.RemoteAccess.ExpertI.Viewer
{
    /// <summary>
    /// Category and rule IDs used in the viewer's SuppressMessage attributes.
    /// </summary>
    internal static class RVCodeAnalysisRules
    {
        internal const string MicrosoftPerformance = "Microsoft.Performance";
        internal const string AvoidUncalledPrivateCode = "CA1811:AvoidUncalledPrivateCode";
        internal const string MicrosoftMaintainability = "Microsoft.Maintainability";
        internal const string AvoidExcessiveComplexity = "CA1502:AvoidExcessiveComplexity";
    }
}
