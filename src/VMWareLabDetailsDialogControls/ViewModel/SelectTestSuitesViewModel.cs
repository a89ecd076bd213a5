/*
 * Turns a flat sequence of test suites into a tree of checkable TestSuite items for a selection
 * dialog, built as soon as the constructor runs. Suites without a parent become top-level items
 * and are always checked. Deeper items are checked only when their Id is in the given id list.
 * Children come from each suite's SubSuites, and each child is looked up again by Id in the flat
 * sequence to decide whether to descend into it. If building fails, a message box shows the error
 * and VmTestSuites may hold only part of the tree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Microsoft.TeamFoundation.TestManagement.Client;
using VMWareLabWorkflowsDataContracts.VMWareLabDetailsDialogControls.DataContracts;

namespace VMWareLabWorkflowsDataContracts.VMWareLabDetailsDialogControls.ViewModel
{
	public class SelectTestSuitesViewModel
	{
		#region Fields

		/// <summary>
		/// Flat source of every suite, used both for the root pass and for the Id lookups during
		/// recursion.
		/// </summary>
		private readonly IEnumerable<ITestSuiteBase> tfsTestSuites;
		private List<TestSuite> vmTestSuites;
		/// <summary>
		/// Ids deciding the checked state of nested items; a null list is replaced with an empty
		/// one so Contains can be called.
		/// </summary>
		private List<int> testSuiteIdList;

		#endregion

		#region Constructors

		public SelectTestSuitesViewModel(IEnumerable<ITestSuiteBase> testSuites, List<int> testSuiteIdList)
		{
			tfsTestSuites = testSuites;
			this.testSuiteIdList = testSuiteIdList;

			try
			{
				FillTestSuitesList();
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, "Error initializing select test suites!", MessageBoxButton.OK, MessageBoxImage.Error);
			}
		}

		#endregion

		#region Properties

		public List<TestSuite> VmTestSuites
		{
			get
			{
				return vmTestSuites;
			}
			set
			{
				vmTestSuites = value;
			}
		}

		#endregion

		#region Privat Methods

		private void FillTestSuitesList()
		{
			VmTestSuites = new List<TestSuite>();

			if (testSuiteIdList == null)
			{
				testSuiteIdList = new List<int>();
			}

			foreach (ITestSuiteBase testSuite in tfsTestSuites)
			{
				// Suites with a parent are skipped here because they are reached by recursion from
				// their root.
				if (testSuite.Parent != null)
				{
					continue;
				}

				var vmTestSuite = new TestSuite
				                  	{
				                  		SuiteTitle = testSuite.Title,
				                  		SuiteId = testSuite.Id,
				                  		TestSuites = new List<TestSuite>(),
				                  		IsChecked = true
				                  	};

				VmTestSuites.Add(vmTestSuite);

				FillTestSuiteListRecursive(vmTestSuite, testSuite);
			}
		}

		private void FillTestSuiteListRecursive(TestSuite vmTestSuite, ITestSuiteBase testSuite)
		{
			if (testSuite == null)
			{
				return;
			}

			// Callers pass either a root or a suite already found to be a static suite, which is
			// what this cast expects.
			var staticTestSuite = (IStaticTestSuite)testSuite;
			vmTestSuite.TestSuites = new List<TestSuite>();

			foreach (ITestSuiteBase subSuite in staticTestSuite.SubSuites)
			{
				// For example, with the list {5} and children with ids 5 and 7, child 5 is checked
				// and child 7 is not.
				var isChecked = testSuiteIdList.Contains(subSuite.Id);
				var checkTestSuite = new TestSuite
				{
					SuiteTitle = subSuite.Title,
					SuiteId = subSuite.Id,
					IsChecked = isChecked
				};

				vmTestSuite.TestSuites.Add(checkTestSuite);

				// Recursion continues only when the Id matches an entry in the flat sequence that
				// is a static suite.
				var tfsSubSuite = GetTestSuiteById(subSuite.Id);
				if (tfsSubSuite.TestSuiteType == TestSuiteType.StaticTestSuite)
				{
					FillTestSuiteListRecursive(checkTestSuite, tfsSubSuite);
				}
			}
		}

		private ITestSuiteBase GetTestSuiteById(int id)
		{
			return tfsTestSuites.FirstOrDefault(tfsTestSuite => tfsTestSuite.Id == id);
		}

		#endregion
	}
}
