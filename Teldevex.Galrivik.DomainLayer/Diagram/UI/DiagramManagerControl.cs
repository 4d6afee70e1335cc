/*
 * Shows the diagram definitions of the loaded DiagramManager service as a checkable list and
 * raises ViewDiagram with the checked ones when the button is pressed. The button's enabled state
 * comes from running the current validation function on the last project set, so replacing the
 * function re-applies it at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Teldevex.Galrivik.BaseLayer.Projects;
using Teldevex.Galrivik.BaseLayer.Services;
using Teldevex.Galrivik.DomainLayer.ProjectHandling;

namespace Teldevex.Galrivik.DomainLayer.Diagram.UI
{
	public class DiagramManagerControlEventArgs : EventArgs
	{
		public DiagramManagerControlEventArgs(List<IDiagram> selectedDiagrams) => SelectedDiagrams = selectedDiagrams;

		public List<IDiagram> SelectedDiagrams { get; }
	}

	/// <summary>
	/// Lists the diagram manager's definitions with check boxes. View diagram raises ViewDiagram with
	/// the checked ones; it is enabled while the project passes the validation method.
	/// </summary>
	public class DiagramManagerControl : UserControl
	{
		private readonly CheckedListBox _list = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true, IntegralHeight = false, DisplayMember = "Name" };
		private readonly Button _viewButton = new Button { Text = "View diagram", Dock = DockStyle.Bottom };
		private Func<IProject, bool> _validationMethod = ProjectStatusHandler.ProjectNotNull;
		private Project _project;

		public DiagramManagerControl()
		{
			// Throws InvalidOperationException if no DiagramManager service is loaded; reading
			// Diagrams opens its file the first time.
			_list.Items.AddRange(Service<DiagramManager>.Get().Diagrams.ToArray());
			_viewButton.Click += (s, e) => ViewDiagram?.Invoke(this, new DiagramManagerControlEventArgs(_list.CheckedItems.Cast<IDiagram>().ToList()));
			Controls.Add(_list);
			Controls.Add(_viewButton);
		}

		public event EventHandler<DiagramManagerControlEventArgs> ViewDiagram;

		public void SetProjectAnalysisAreaValidationMethod(Func<IProject, bool> validationMethod)
		{
			_validationMethod = validationMethod;
			// Re-evaluates the button for the project held, null if none was set yet.
			SetProject(_project);
		}

		public void SetProject(Project project)
		{
			_project = project;
			_viewButton.Enabled = _validationMethod(project);
		}

		public void UncheckSelectedDiagrams()
		{
			// Indices are copied first, since unchecking changes CheckedIndices while it would be
			// enumerated.
			foreach (int i in _list.CheckedIndices.Cast<int>().ToList())
				_list.SetItemChecked(i, false);
		}
	}
}
