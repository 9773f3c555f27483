// Stand-in for the maker's control library (Solribex.Apresentacao.Avalonia): ComboBox with the maker's extra V… properties.
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;
using Solribex.Apresentacao.Avalonia.Comum;

namespace Solribex.Apresentacao.Avalonia.Inputs
{
    /// <summary>
    /// ComboBox do tema Fluent. VWidth/VHeight vão para Width/Height, VContentFontSize para FontSize,
    /// VListBorderBackground para o fundo da lista aberta. A descrição (VDescription…) só é guardada:
    /// o template do ComboBox não tem onde a mostrar (os chamadores deixam-na invisível).
    /// </summary>
    public class VComboBox : ComboBox
    {
        public static readonly StyledProperty<double> VWidthProperty =
            AvaloniaProperty.Register<VComboBox, double>(nameof(VWidth), double.NaN);
        public static readonly StyledProperty<double> VHeightProperty =
            AvaloniaProperty.Register<VComboBox, double>(nameof(VHeight), double.NaN);
        public static readonly StyledProperty<double> VContentFontSizeProperty =
            AvaloniaProperty.Register<VComboBox, double>(nameof(VContentFontSize), double.NaN);
        public static readonly StyledProperty<string?> VDescriptionProperty =
            AvaloniaProperty.Register<VComboBox, string?>(nameof(VDescription));
        public static readonly StyledProperty<bool> VIsDescriptionVisibleProperty =
            AvaloniaProperty.Register<VComboBox, bool>(nameof(VIsDescriptionVisible));
        public static readonly StyledProperty<IBrush?> VDescriptionBackgroundProperty =
            AvaloniaProperty.Register<VComboBox, IBrush?>(nameof(VDescriptionBackground));
        public static readonly StyledProperty<IBrush?> VDescriptionForegroundProperty =
            AvaloniaProperty.Register<VComboBox, IBrush?>(nameof(VDescriptionForeground));
        public static readonly StyledProperty<double> VDescriptionFontSizeProperty =
            AvaloniaProperty.Register<VComboBox, double>(nameof(VDescriptionFontSize), 14);
        public static readonly StyledProperty<FontWeight> VDescriptionFontWeightProperty =
            AvaloniaProperty.Register<VComboBox, FontWeight>(nameof(VDescriptionFontWeight), FontWeight.Normal);
        public static readonly StyledProperty<IBrush?> VDropdownOpenBorderBackgroundProperty =
            AvaloniaProperty.Register<VComboBox, IBrush?>(nameof(VDropdownOpenBorderBackground));
        public static readonly StyledProperty<IBrush?> VListBorderBackgroundProperty =
            AvaloniaProperty.Register<VComboBox, IBrush?>(nameof(VListBorderBackground));
        public static readonly StyledProperty<double> IconSizeProperty =
            AvaloniaProperty.Register<VComboBox, double>(nameof(IconSize), 12);

        protected override Type StyleKeyOverride => typeof(ComboBox);

        public double VWidth { get => GetValue(VWidthProperty); set => SetValue(VWidthProperty, value); }
        public double VHeight { get => GetValue(VHeightProperty); set => SetValue(VHeightProperty, value); }
        public double VContentFontSize { get => GetValue(VContentFontSizeProperty); set => SetValue(VContentFontSizeProperty, value); }
        public string? VDescription { get => GetValue(VDescriptionProperty); set => SetValue(VDescriptionProperty, value); }
        public bool VIsDescriptionVisible { get => GetValue(VIsDescriptionVisibleProperty); set => SetValue(VIsDescriptionVisibleProperty, value); }
        public IBrush? VDescriptionBackground { get => GetValue(VDescriptionBackgroundProperty); set => SetValue(VDescriptionBackgroundProperty, value); }
        public IBrush? VDescriptionForeground { get => GetValue(VDescriptionForegroundProperty); set => SetValue(VDescriptionForegroundProperty, value); }
        public double VDescriptionFontSize { get => GetValue(VDescriptionFontSizeProperty); set => SetValue(VDescriptionFontSizeProperty, value); }
        public FontWeight VDescriptionFontWeight { get => GetValue(VDescriptionFontWeightProperty); set => SetValue(VDescriptionFontWeightProperty, value); }
        public IBrush? VDropdownOpenBorderBackground { get => GetValue(VDropdownOpenBorderBackgroundProperty); set => SetValue(VDropdownOpenBorderBackgroundProperty, value); }
        public IBrush? VListBorderBackground { get => GetValue(VListBorderBackgroundProperty); set => SetValue(VListBorderBackgroundProperty, value); }
        public double IconSize { get => GetValue(IconSizeProperty); set => SetValue(IconSizeProperty, value); }

        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
        {
            base.OnPropertyChanged(change);

            if (change.Property == VWidthProperty)
                Width = VWidth;
            else if (change.Property == VHeightProperty)
                Height = VHeight;
            else if (change.Property == VContentFontSizeProperty && !double.IsNaN(VContentFontSize))
                FontSize = VContentFontSize;
            else if (change.Property == VListBorderBackgroundProperty)
                Cores.DefinirRecurso(this, "ComboBoxDropDownBackground", VListBorderBackground);
            else if (change.Property == VDropdownOpenBorderBackgroundProperty)
                Cores.DefinirRecurso(this, "ComboBoxBackgroundPressed", VDropdownOpenBorderBackground);
        }
    }
}
