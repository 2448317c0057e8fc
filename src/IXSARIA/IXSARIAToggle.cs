using Framework.UI;

namespace IXSARIA
{
    /// <summary>
    /// A toggle button whose state can be set outright, as an IXSARIAToggleGroup does.
    /// </summary>
    public class IXSARIAToggle : UToggleButton
    {
        public void ChangeState(bool isOn)
        {
            toggleState = isOn;
            ChangeState();
        }
    }
}
