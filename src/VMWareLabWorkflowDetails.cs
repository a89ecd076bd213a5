namespace VMWareLabWorkflowsDataContracts
{
    using System;
    using System.ComponentModel;
    using System.Drawing.Design;
    using Microsoft.TeamFoundation.Lab.Workflow.Activities;

    /// <summary>
    /// The lab details a build definition keeps. A property grid edits them through the VMWare lab
    /// details dialog; Serializable because the editor clones them with ObjectCloner.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [Editor(typeof(VMWareLabDetailEditor), typeof(UITypeEditor))]
    public class VMWareLabWorkflowDetails
    {
        public VMWareLabEnvironmentDetails EnvironmentDetails { get; set; }
        public DeploymentDetails DeploymentDetails { get; set; }
        public RunTestDetails TestParameters { get; set; }
        public AutomatedTestSettings AutomatedTestSettings { get; set; }
    }
}
