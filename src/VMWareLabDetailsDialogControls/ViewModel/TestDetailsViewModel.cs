/*
 * Backs the test settings page of the wizard by reading and writing the test parameters and
 * automated test settings on the shared wizard data object. Any missing object there is created
 * first, so bindings always see an instance. The constructor loads plans, settings, environments
 * and configurations from the build definition's collection. It then turns the stored test plan id
 * into suites and a comma-separated summary of suite titles. Suite selection lives in
 * TestDetails.TestSuiteIdList, and SelectedTestSuites is rebuilt with it when a plan is chosen or
 * the select-suites dialog is confirmed. Errors are shown in message boxes instead of being
 * thrown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Microsoft.TeamFoundation.Build.Workflow.Activities;
using Microsoft.TeamFoundation.Lab.Workflow.Activities;

using Microsoft.TeamFoundation.TestManagement.Client;
using VMWareLabWorkflowsDataContracts.VMWareLabDetailsDialogControls.Commands;

namespace VMWareLabWorkflowsDataContracts.VMWareLabDetailsDialogControls.ViewModel
{
	public class TestDetailsViewModel : INotifyPropertyChanged
	{
		#region Fields

		/// <summary>
		/// Both are set once in the constructor and reused whenever suites are fetched for another
		/// plan.
		/// </summary>
		private readonly ITestManagementService testManagementService;
		private readonly string teamProjectName;
		private string testSpecString;

		/// <summary>
		/// Kept so later edits continue in the same dialog instance.
		/// </summary>
		private TestSpecDialog testSpecDialog;
		private string selectedTestSuites;

		#endregion

		#region Constructors

		public TestDetailsViewModel()
		{
			try
			{
				// A new object is stored back on the shared data, so TestDetails and the wizard
				// data refer to the same instance and edits land there.
				if (VMWareWizardData.VMWareWizzardDataInstance.VMWareLabWorkflowDetails.TestParameters == null)
				{
					VMWareWizardData.VMWareWizzardDataInstance.VMWareLabWorkflowDetails.TestParameters = new RunTestDetails();
				}

				TestDetails = VMWareWizardData.VMWareWizzardDataInstance.VMWareLabWorkflowDetails.TestParameters;

				if (VMWareWizardData.VMWareWizzardDataInstance.VMWareLabWorkflowDetails.AutomatedTestSettings == null)
				{
					VMWareWizardData.VMWareWizzardDataInstance.VMWareLabWorkflowDetails.AutomatedTestSettings = new AutomatedTestSettings();
				}

				if (VMWareWizardData.VMWareWizzardDataInstance.VMWareLabWorkflowDetails.AutomatedTestSettings.TestSpecList == null)
				{
					VMWareWizardData.VMWareWizzardDataInstance.VMWareLabWorkflowDetails.AutomatedTestSettings.TestSpecList = new TestSpecList();
				}

				AutomatedTestSettings = VMWareWizardData.VMWareWizzardDataInstance.VMWareLabWorkflowDetails.AutomatedTestSettings;

				// Assigned to the field, so no change notification is raised during construction.
				testSpecDialog = new TestSpecDialog();
				testSpecString = testSpecDialog.GetTestSpecString();
				// These are copies of the values. Setting these properties afterwards does not
				// change AutomatedTestSettings.
				this.RunAutomatedTests = VMWareWizardData.VMWareWizzardDataInstance.VMWareLabWorkflowDetails.AutomatedTestSettings.RunAutomatedTests;
				this.GetVersion = VMWareWizardData.VMWareWizzardDataInstance.VMWareLabWorkflowDetails.AutomatedTestSettings.GetVersion;
				this.BuildDeployFolder = VMWareWizardData.VMWareWizzardDataInstance.VMWareLabWorkflowDetails.AutomatedTestSettings.BuildDeployFolder;

				EnvironmentDetails = VMWareWizardData.VMWareWizzardDataInstance.VMWareLabWorkflowDetails.EnvironmentDetails;

				teamProjectName = VMWareWizardData.VMWareWizzardDataInstance.BuildDefinition.TeamProject;
				var tfsTeamProjectCollection = VMWareWizardData.VMWareWizzardDataInstance.BuildDefinition.BuildServer.TeamProjectCollection;
				testManagementService = (ITestManagementService)tfsTeamProjectCollection.GetService(typeof(ITestManagementService));

				// Order matters: the summary needs TestPlans, which GetTestData fills.
				GetTestData(teamProjectName, testManagementService);
				GetSelectedTestSuitesString();
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, "Error initializing test details!", MessageBoxButton.OK, MessageBoxImage.Error);
			}
		}
		
		#endregion

		#region Events

		public event PropertyChangedEventHandler PropertyChanged;

		#endregion

		#region Properties

		public RunTestDetails TestDetails { get; set; }

		public VMWareLabEnvironmentDetails EnvironmentDetails { get; set; }

		public List<ITestSuiteBase> TestSuites { get; set; }

		public List<ITestPlan> TestPlans { get; set; }

		public List<ITestSettings> TestSettings { get; set; }

		public List<ITestEnvironment> TestEnvironments { get; set; }

		public ITestConfigurationCollection TestConfigurations { get; set; }

		public AutomatedTestSettings AutomatedTestSettings { get; set; }

		public string GetVersion { get; set; }

		public bool RunAutomatedTests { get; set; }

		public string BuildDeployFolder { get; set; }

		public string SelectedTestSuites
		{
			get
			{
				return selectedTestSuites;
			}
			set
			{
				selectedTestSuites = value;
				OnPropertyChanged("SelectedTestSuites");
			}
		}

		public string TestSpecString
		{
			get
			{
				return testSpecString;
			}
			set
			{
				testSpecString = value;
				OnPropertyChanged("TestSpecString");
			}
		}
		
		#endregion

		#region Public Methods

		/// <summary>
		/// Summary titles follow the order of TestSuites, not the id list. For example, suites
		/// A(1), B(2), C(3) with ids {3,1} give "A, C".
		/// </summary>
		private void GetSelectedTestSuitesString()
		{
			try
			{
				if (TestPlans == null || TestPlans.Count <= 0)
				{
					return;
				}
				// If no plan matches the stored id, TestSuites keeps its earlier value, which is
				// null during construction.
				var testPlan = TestPlans.FirstOrDefault(p => p.Id == TestDetails.TestPlanId);
				if (testPlan != null)
				{
					TestSuites = GetTestSuites(teamProjectName, testManagementService, testPlan.Name);
				}

				if (TestSuites == null || TestSuites.Count <= 0)
				{
					return;
				}
				SelectedTestSuites = String.Empty;
				foreach (var staticTestSuite in TestSuites.Where(staticTestSuite => TestDetails.TestSuiteIdList.Contains(staticTestSuite.Id)))
				{
					if (SelectedTestSuites.Length == 0)
					{
						SelectedTestSuites = staticTestSuite.Title;
					}
					else
					{
						SelectedTestSuites = SelectedTestSuites + ", " + staticTestSuite.Title;
					}
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, "Error GetSelectedTestSuitesString", MessageBoxButton.OK, MessageBoxImage.Error);
			}
		}

		private void GetTestData(string teamProject, ITestManagementService testManagementService)
		{
			var tfsProject = testManagementService.GetTeamProject(teamProject);
			TestPlans = tfsProject.TestPlans.Query("SELECT * FROM TestPlan").ToList();
			TestSettings = tfsProject.TestSettings.Query("Select * from TestSettings").ToList();
			TestEnvironments = tfsProject.TestEnvironments.Query().ToList();
			TestConfigurations = tfsProject.TestConfigurations.Query("Select * from TestConfiguration");
		}

		/// <summary>
		/// Returns an empty list when no plan has the given name or the plan has no root suite.
		/// Returns null after showing a message box if the query throws. The first plan with an
		/// equal name is used.
		/// </summary>
		private List<ITestSuiteBase> GetTestSuites(string teamProject, ITestManagementService testManagementService, string selectedTestPlan)
		{
			try
			{
				var tfsProject = testManagementService.GetTeamProject(teamProject);
				var tfsSelectedTestPlan = tfsProject.TestPlans.Query("SELECT * FROM TestPlan").FirstOrDefault(tp => tp.Name == selectedTestPlan);
				var testSuites = new List<ITestSuiteBase>();
				if (tfsSelectedTestPlan != null && tfsSelectedTestPlan.RootSuite != null)
				{
					testSuites.AddRange(GetTestSuiteRecursive(tfsSelectedTestPlan.RootSuite));
				}
				return testSuites;
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, String.Format("Error getting test suites. Team project: {0}, Selected test plan: {1}", teamProject, selectedTestPlan), MessageBoxButton.OK, MessageBoxImage.Error);
				return null;
			}
		}

		/// <summary>
		/// A depth-first walk with a stack that includes the root. Children are pushed in order and
		/// so are popped in reverse: root R with children A and B yields R, B, then B's
		/// descendants, then A. Suites that are not static are listed but not expanded.
		/// </summary>
		private static IEnumerable<ITestSuiteBase> GetTestSuiteRecursive(IStaticTestSuite rootSuite)
		{
			var testSuitesList = new List<ITestSuiteBase>();
			var stack = new Stack<ITestSuiteBase>();
			stack.Push(rootSuite);
			while (stack.Count > 0)
			{
				var suite = stack.Pop();
				testSuitesList.Add(suite);
				if (suite.TestSuiteType != TestSuiteType.StaticTestSuite)
				{
					continue;
				}
				foreach (var childSuite in ((IStaticTestSuite)suite).SubSuites)
				{
					stack.Push(childSuite);
				}
			}
			return testSuitesList;
		}

		/// <summary>
		/// The first entry is the plan's root suite. If its Id is not already selected, the
		/// selection is reset to that root alone: ids {9} with a new root id 1 become {1}, and the
		/// summary becomes the root's title. Otherwise both stay unchanged.
		/// </summary>
		public void GetTestSuitesForTestPlan(string testPlan)
		{
			try
			{
				TestSuites = GetTestSuites(teamProjectName, testManagementService, testPlan);
				if (TestSuites != null && TestSuites.Count > 0)
				{
					if (!TestDetails.TestSuiteIdList.Contains(TestSuites[0].Id))
					{
						SelectedTestSuites = TestSuites[0].Title;
						TestDetails.TestSuiteIdList.Clear();
						TestDetails.TestSuiteIdList.Add(TestSuites[0].Id);
					}
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, String.Format("Error getting test suites for test plan: {0}", testPlan), MessageBoxButton.OK, MessageBoxImage.Error);
			}
		}

		#endregion

		#region Private Methods

		protected void OnPropertyChanged(string name)
		{
			// The handler is copied to a local so it cannot become null between the check and the
			// call.
			PropertyChangedEventHandler handler = PropertyChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(name));
			}
		}

		#region Open Select Test Suites Command

		protected void OpenSelectTestSuitesExecute()
		{
			// A null TestSuites means no plan has been resolved to suites yet.
			if (TestSuites == null)
			{
				MessageBox.Show("No test plan selected!", "Error initializing select test suites!", MessageBoxButton.OK, MessageBoxImage.Error);
				return;
			}

			var selectTestSuitesVM = new SelectTestSuitesViewModel(TestSuites, TestDetails.TestSuiteIdList);

			var selectTestSuitesWindow = new SelectTestSuitesWindow(selectTestSuitesVM);

			selectTestSuitesWindow.ShowDialog();

			// When the dialog is cancelled or closed without a result, the selection and summary
			// stay as they were.
			if (!selectTestSuitesWindow.DialogResult.HasValue ||
			    !selectTestSuitesWindow.DialogResult.Value) return;

			// After OK, the id list and summary are rebuilt from scratch using only the checked
			// items of the tree.
			TestDetails.TestSuiteIdList.Clear();
			SelectedTestSuites = String.Empty;
			foreach (var testSuite in selectTestSuitesVM.VmTestSuites)
			{
				GetTestSuiteIdListRecursive(testSuite);
			}
		}

		/// <summary>
		/// A pre-order walk that adds checked ids and titles. The Contains check keeps an id from
		/// being added twice if it appears more than once in the tree.
		/// </summary>
		private void GetTestSuiteIdListRecursive(DataContracts.TestSuite testSuite)
		{
			if (testSuite.IsChecked && !TestDetails.TestSuiteIdList.Contains(testSuite.SuiteId))
			{
				TestDetails.TestSuiteIdList.Add(testSuite.SuiteId);
				if (SelectedTestSuites.Length == 0)
				{
					SelectedTestSuites += testSuite.SuiteTitle;
				}
				else
				{
					SelectedTestSuites = SelectedTestSuites + ", " + testSuite.SuiteTitle;
				}
			}

			if (testSuite.TestSuites == null)
			{
				return;
			}

			foreach (var testSuiteItem in testSuite.TestSuites)
			{
				GetTestSuiteIdListRecursive(testSuiteItem);
			}
		}

		protected bool CanOpenSelectTestSuitesExecute()
		{
			return true;
		}

		public ICommand OpenSelectTestSuites
		{
			get
			{
				// A new command object is created on every get.
				return new RelayCommand(OpenSelectTestSuitesExecute, CanOpenSelectTestSuitesExecute);
			}
		}

		#endregion

		#region Select Automated Tests Command

		private void SelectAutomatedTestsExecute()
		{
			if (testSpecDialog == null)
			{
				testSpecDialog = new TestSpecDialog();
			}

			// Reading the spec after the editor closes and setting it through the property raises
			// TestSpecString's change notification for the view.
			testSpecDialog.ShowEditor();
			TestSpecString = testSpecDialog.GetTestSpecString();
		}

		private bool CanSelectAutomatedTestsExecute()
		{
			return true;
		}

		public ICommand SelectAutomatedTests
		{
			get
			{
				return new RelayCommand(SelectAutomatedTestsExecute, CanSelectAutomatedTestsExecute);
			}
		}

		#endregion
		#endregion
	}
}
