/*
 * Defines an empty RefCell_Calibration class that only has a parameterless constructor.
 */
namespace Fenmelin.RefCell
{
    class RefCell_Calibration
    {
        public RefCell_Calibration()
        {
        }
    }
}
