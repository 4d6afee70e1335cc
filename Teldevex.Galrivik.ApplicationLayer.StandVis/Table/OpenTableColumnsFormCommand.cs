/*
 * Shows the table column selection dialog and, only if the user confirms it with OK, reloads the
 * table view so that it shows the chosen columns. The form is disposed when Do returns.
 */
using System.Windows.Forms;

using Teldevex.Galrivik.BaseLayer;
using Teldevex.Galrivik.BaseLayer.CommandHandling;
using Teldevex.Galrivik.BaseLayer.ConfigurationHandling;

namespace Teldevex.Galrivik.ApplicationLayer.StandVis.Table
{
    public class OpenTableColumnsFormCommand : CommandBase
    {
        private TableViewControl _tablePanel;

        public OpenTableColumnsFormCommand(TableViewControl tablePanel)
        {
            _tablePanel = tablePanel;
        }

        public override void Do()
        {
            using SelectTableColumnsForm openForm = new SelectTableColumnsForm();

            if (openForm.ShowDialog() == DialogResult.OK)
            {
                _tablePanel.LoadData();
            }
        }
    }
}
