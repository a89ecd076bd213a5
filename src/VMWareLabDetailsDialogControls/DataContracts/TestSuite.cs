namespace VMWareLabWorkflowsDataContracts.VMWareLabDetailsDialogControls.DataContracts
{
    using System.Collections.Generic;

    /// <summary>
    /// A test suite as a check box in the select test suites tree, with its sub-suites.
    /// </summary>
    public class TestSuite
    {
        public string SuiteTitle { get; set; }
        public int SuiteId { get; set; }
        public List<TestSuite> TestSuites { get; set; }
        public bool IsChecked { get; set; }
    }
}
