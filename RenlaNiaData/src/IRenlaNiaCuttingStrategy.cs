/*
 * Declares a cutting strategy that is opened with parameters and queried through ShouldCut, and a
 * configuration whose Windows Forms control can be validated.
 */
using System.Windows.Forms;

namespace RenlaNia.Data
{
    public interface IRenlaNiaCuttingStrategy
    {
        void Open(object[] array);

        bool ShouldCut { get; }

        object[] Params { get; set; }

        string GetInfo();

        IRenlaNiaCuttingStrategyConfig GetConfiguration();
    }

    public interface IRenlaNiaCuttingStrategyConfig
    {
        Control GetControl();

        bool IsValid();
    }
}
