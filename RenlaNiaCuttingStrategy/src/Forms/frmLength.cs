using System.Windows.Forms;
using RenlaNia.Data;

namespace RenlaNia.CuttingStrategy.Forms
{
    /// <summary>
    /// Edits the one whole number of a strategy's Params: the length in seconds here, the size in
    /// Kb in frmFileSize.
    /// </summary>
    public partial class frmLength : Form, IRenlaNiaCuttingStrategyConfig
    {
        IRenlaNiaCuttingStrategy _strategy;

        public frmLength(IRenlaNiaCuttingStrategy strategy)
        {
            InitializeComponent();
            _strategy = strategy;
            txtValue.Text = strategy.Params[0].ToString();
        }

        public Control GetControl()
        {
            return pnlSettings;
        }

        public bool IsValid()
        {
            int value;
            if (!int.TryParse(txtValue.Text, out value) || value <= 0)
                return false;

            _strategy.Params = new object[] { value };
            return true;
        }
    }
}
