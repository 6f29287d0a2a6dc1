using System.Drawing.Drawing2D;
using System.Windows.Forms;

// No namespace path for class "ColorPickerPropertyChangeFunction"
internal delegate void ColorPickerPropertyChangeFunction();
