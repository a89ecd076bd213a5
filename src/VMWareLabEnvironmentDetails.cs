using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace VMWareLabWorkflowsDataContracts
{
	/// <summary>
	/// Serializable and expandable so it can be stored with the workflow arguments and edited as
	/// nested properties in a property grid. The password is kept as a plain string along with the
	/// other connection details in the stored definition; the property grid and the environment page
	/// mask it.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class VMWareLabEnvironmentDetails
	{
		#region Properties
		[Browsable(true)]
		public string ServerName { get; set; }
		[Browsable(true)]
		public ushort ServerPort { get; set; }
		[Browsable(true)]
		public string UserName { get; set; }
		[Browsable(true)]
		[PasswordPropertyText(true)]
		public string Password { get; set; }
		[Browsable(true)]
		public bool RevertToSnapshot { get; set; }
		[Browsable(true)]
		public string TestEnvironmentName { get; set; }
		[Browsable(true)]
		public List<EnvironmentParameter> EnvironmentParameters { get; set; }

		#endregion properties
	}
}
