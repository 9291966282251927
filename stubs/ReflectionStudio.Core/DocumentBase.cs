// Stand-in for the host shell's document base class: the shell creates a screen and calls SetUp on it.
using System.Collections.Generic;
using System.Windows.Controls;

namespace ReflectionStudio.Components.UserControls
{
    /// <summary>
    /// A screen that the host shell loads and sets up with its parameter dictionary.
    /// </summary>
    public class DocumentBase : UserControl
    {
        public virtual void SetUp(Dictionary<string, object> dicParamater)
        {
        }
    }
}
