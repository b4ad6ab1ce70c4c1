using RenlaNia.Data;

namespace RenlaNia.CuttingStrategy.Forms
{
    /// <summary>
    /// Edits the file size in Kb of a file size strategy, with frmLength's controls.
    /// </summary>
    public class frmFileSize : frmLength
    {
        public frmFileSize(IRenlaNiaCuttingStrategy strategy)
            : base(strategy)
        {
            lblValue.Text = "File size (Kb):";
            Text = "Cut by file size";
        }
    }
}
