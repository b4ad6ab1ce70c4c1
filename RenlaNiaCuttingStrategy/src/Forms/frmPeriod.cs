/*
 * Config form for a period cutting strategy. It fills a drop-down with the IntervalType names and
 * a length box from the strategy's Params. IsValid both checks the input and writes new Params
 * back, and GetControl hands out only the panel so another form can host it.
 */
using System;
using System.Windows.Forms;
using RenlaNia.Data;

namespace RenlaNia.CuttingStrategy.Forms
{
    /// <summary>
    /// Edits the interval type and length of a period strategy.
    /// </summary>
    public partial class frmPeriod : Form, IRenlaNiaCuttingStrategyConfig
    {
        IRenlaNiaCuttingStrategy _strategy;

        public frmPeriod(IRenlaNiaCuttingStrategy strategy)
        {
            InitializeComponent();
            _strategy = strategy;
            cboIntervalType.Items.AddRange(Enum.GetNames(typeof(IntervalType)));
            cboIntervalType.SelectedItem = strategy.Params[0].ToString();
            txtLength.Text = strategy.Params[1].ToString();
        }

        public Control GetControl()
        {
            return pnlSettings;
        }

        public bool IsValid()
        {
            int length;
            if (!int.TryParse(txtLength.Text, out length) || length <= 0)
                return false;

            // Params are rebuilt as interval name then length, the same order the constructor
            // reads them in.
            _strategy.Params = new object[] { cboIntervalType.SelectedItem.ToString(), length };
            return true;
        }
    }
}
