namespace VMWareLabWorkflowsDataContracts
{
    using System;
    using System.ComponentModel;

    /// <summary>
    /// A virtual machine of the lab environment and the snapshot it starts from.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class EnvironmentParameter
    {
        public string VirtualMachineName { get; set; }
        public string SnapshotName { get; set; }
    }
}
