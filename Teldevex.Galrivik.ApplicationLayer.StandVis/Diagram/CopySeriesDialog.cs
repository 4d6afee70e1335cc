/*
 * Holds a graph series' name, colour, ZedGraph symbol, symbol fill flag and line dash style for a
 * modal dialog. Callers set the properties, show the form and read them back once OK or Cancel
 * sets DialogResult.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Xml.Schema;


using Teldevex.Galrivik.BaseLayer.GalrivikForms;

namespace Teldevex.Galrivik.ApplicationLayer.StandVis.Diagram {
  public partial class CopySeriesDialog : GalrivikForm {
    /// <summary>
    /// No control edits these three fields, so they return whatever the caller last set.
    /// </summary>
    ZedGraph.SymbolType _symbolType;
    bool _fillSymbol;
    System.Drawing.Drawing2D.DashStyle _lineStyle;

    public CopySeriesDialog() {
      InitializeComponent();
    }

    /// <summary>
    /// The colour lives only in the panel's background, so reading it after the dialog closes gives
    /// any colour picked in it.
    /// </summary>
    public Color SeriesColor {
      get { return _colorPanel.BackColor; }
      set { _colorPanel.BackColor = value; }
    }


    /// <summary>
    /// Assigning null keeps the stored symbol, and the getter never returns null.
    /// </summary>
    public ZedGraph.SymbolType? SeriesSymbol {
      get { return _symbolType; }
      set {
        if (value.HasValue) {
          _symbolType = value.Value;
        }
      }
    }

    public bool FillSymbol {
      get { return _fillSymbol; }
      set { _fillSymbol = value; }
    }



    public System.Drawing.Drawing2D.DashStyle LineStyle {
      get { return _lineStyle; }
      set { _lineStyle = value; }
    }

    public string SeriesName {
      get { return _nameTextBox.Text; }
      set { _nameTextBox.Text = value; }
    }

    private void _cancelButton_Click(object sender, EventArgs e) {
      this.DialogResult = DialogResult.Cancel;
    }

    private void _okButton_Click(object sender, EventArgs e) {
      this.DialogResult = DialogResult.OK;
    }

    private void CopySeriesDialog_HelpButtonClicked(object sender, System.ComponentModel.CancelEventArgs e) {
      GalrivikHelp.ShowHelp(this, "");
    }

    /// <summary>
    /// The picker opens at the current colour, and cancelling it leaves the panel unchanged.
    /// </summary>
    private void _colorPanel_Click(object sender, EventArgs e) {
      ColorDialog c = new ColorDialog();
      c.Color = _colorPanel.BackColor;
      if (c.ShowDialog() == DialogResult.OK) {
        _colorPanel.BackColor = c.Color;
      }
    }
  }
}
