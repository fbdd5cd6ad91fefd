using Fenmelin.Calibration;
using Fenmelin.Database;

namespace Fenmelin.Modcal_Reporter
{
    /// <summary>
    /// The module types with their temperature coefficients; IS_DUT and IS_REF (1 or 0) put a
    /// type in the DUT and reference lists.
    /// </summary>
    public class EditModuleTypes : TableEditor
    {
        public EditModuleTypes(BaseDb dl) : base(dl, "Module Types", "MODULE_TYPE", "MODULE_TYPE_ID", true) { }
    }

    /// <summary>
    /// The spectral mismatch factors the measured Isc is divided by.
    /// </summary>
    public class EditSpectralMismatchTypes : TableEditor
    {
        public EditSpectralMismatchTypes(BaseDb dl) : base(dl, "Spectral Mismatches", "SPECTRAL_MISMATCH", "SPECTRAL_MISMATCH_ID", true) { }
    }
}
