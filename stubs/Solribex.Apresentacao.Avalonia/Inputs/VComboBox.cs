// Stand-in for the maker's control library (Solribex.Apresentacao.Avalonia): ComboBox with the maker's extra V… properties.
namespace Solribex.Apresentacao.Avalonia.Inputs;

public class VComboBox : ComboBox
{
    protected override Type StyleKeyOverride => typeof(ComboBox);

    public double VWidth { get => Width; set => Width = value; }
    public double VHeight { get => Height; set => Height = value; }
    public double VContentFontSize { get => FontSize; set { if (!double.IsNaN(value)) FontSize = value; } }
    public bool VIsDescriptionVisible { get; set; }
    public IBrush? VDescriptionBackground { get; set; }
    public IBrush? VDescriptionForeground { get; set; }
    public double VDescriptionFontSize { get; set; } = 14;
    public FontWeight VDescriptionFontWeight { get; set; } = FontWeight.Normal;
    public double IconSize { get; set; } = 12;
    IBrush? lista, aberta;
    public IBrush? VListBorderBackground { get => lista; set => this.Recurso("ComboBoxDropDownBackground", lista = value); }
    public IBrush? VDropdownOpenBorderBackground { get => aberta; set => this.Recurso("ComboBoxBackgroundPressed", aberta = value); }
}
