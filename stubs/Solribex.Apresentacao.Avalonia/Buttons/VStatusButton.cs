// Stand-in for the maker's control library (Solribex.Apresentacao.Avalonia): button that shows a checked/unchecked look.
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;
using Solribex.Apresentacao.Avalonia.Comum;

namespace Solribex.Apresentacao.Avalonia.Buttons
{
    /// <summary>Ícone embutido usado quando nenhum ícone é dado.</summary>
    public enum IconType
    {
        Nenhum,
        Volante,
        Secoes
    }

    /// <summary>
    /// Mostra o aspecto marcado ou desmarcado conforme <see cref="VIsChecked"/>. O clique só executa o Command:
    /// o estado volta do modelo pela vinculação.
    /// </summary>
    public class VStatusButton : Button
    {
        private static readonly IBrush FundoMarcadoPadrao = new SolidColorBrush(Color.Parse("#FF43B6DB"));
        private static readonly IBrush FundoDesmarcadoPadrao = new SolidColorBrush(Color.Parse("#FF101010"));
        private static readonly IBrush IconeMarcadoPadrao = Brushes.Black;
        private static readonly IBrush IconeDesmarcadoPadrao = new SolidColorBrush(Color.Parse("#FF9DFDFF"));

        public static readonly StyledProperty<bool> VIsCheckedProperty =
            AvaloniaProperty.Register<VStatusButton, bool>(nameof(VIsChecked));
        public static readonly StyledProperty<Geometry?> VCheckedIconProperty =
            AvaloniaProperty.Register<VStatusButton, Geometry?>(nameof(VCheckedIcon));
        public static readonly StyledProperty<Geometry?> VUncheckedIconProperty =
            AvaloniaProperty.Register<VStatusButton, Geometry?>(nameof(VUncheckedIcon));
        public static readonly StyledProperty<IBrush?> VCheckedIconForegroundProperty =
            AvaloniaProperty.Register<VStatusButton, IBrush?>(nameof(VCheckedIconForeground));
        public static readonly StyledProperty<IBrush?> VUncheckedIconForegroundProperty =
            AvaloniaProperty.Register<VStatusButton, IBrush?>(nameof(VUncheckedIconForeground));
        public static readonly StyledProperty<IBrush?> VCheckedBackground1Property =
            AvaloniaProperty.Register<VStatusButton, IBrush?>(nameof(VCheckedBackground1));
        public static readonly StyledProperty<IBrush?> VCheckedBackground2Property =
            AvaloniaProperty.Register<VStatusButton, IBrush?>(nameof(VCheckedBackground2));
        public static readonly StyledProperty<IBrush?> VUncheckedBackground1Property =
            AvaloniaProperty.Register<VStatusButton, IBrush?>(nameof(VUncheckedBackground1));
        public static readonly StyledProperty<IBrush?> VUncheckedBackground2Property =
            AvaloniaProperty.Register<VStatusButton, IBrush?>(nameof(VUncheckedBackground2));
        public static readonly StyledProperty<double> VIconWidthProperty =
            AvaloniaProperty.Register<VStatusButton, double>(nameof(VIconWidth), 56);
        public static readonly StyledProperty<double> VIconHeightProperty =
            AvaloniaProperty.Register<VStatusButton, double>(nameof(VIconHeight), 56);
        public static readonly StyledProperty<Thickness> VBorderThicknessProperty =
            AvaloniaProperty.Register<VStatusButton, Thickness>(nameof(VBorderThickness));
        public static readonly StyledProperty<IconType> DefaultIconTypeProperty =
            AvaloniaProperty.Register<VStatusButton, IconType>(nameof(DefaultIconType));

        private readonly PathIcon icone = new() { Name = "IconeStatus" };

        public VStatusButton()
        {
            Content = icone;
            HorizontalContentAlignment = global::Avalonia.Layout.HorizontalAlignment.Center;
            VerticalContentAlignment = global::Avalonia.Layout.VerticalAlignment.Center;
            Atualizar();
        }

        protected override Type StyleKeyOverride => typeof(Button);

        public bool VIsChecked { get => GetValue(VIsCheckedProperty); set => SetValue(VIsCheckedProperty, value); }
        public Geometry? VCheckedIcon { get => GetValue(VCheckedIconProperty); set => SetValue(VCheckedIconProperty, value); }
        public Geometry? VUncheckedIcon { get => GetValue(VUncheckedIconProperty); set => SetValue(VUncheckedIconProperty, value); }
        public IBrush? VCheckedIconForeground { get => GetValue(VCheckedIconForegroundProperty); set => SetValue(VCheckedIconForegroundProperty, value); }
        public IBrush? VUncheckedIconForeground { get => GetValue(VUncheckedIconForegroundProperty); set => SetValue(VUncheckedIconForegroundProperty, value); }
        public IBrush? VCheckedBackground1 { get => GetValue(VCheckedBackground1Property); set => SetValue(VCheckedBackground1Property, value); }
        public IBrush? VCheckedBackground2 { get => GetValue(VCheckedBackground2Property); set => SetValue(VCheckedBackground2Property, value); }
        public IBrush? VUncheckedBackground1 { get => GetValue(VUncheckedBackground1Property); set => SetValue(VUncheckedBackground1Property, value); }
        public IBrush? VUncheckedBackground2 { get => GetValue(VUncheckedBackground2Property); set => SetValue(VUncheckedBackground2Property, value); }
        public double VIconWidth { get => GetValue(VIconWidthProperty); set => SetValue(VIconWidthProperty, value); }
        public double VIconHeight { get => GetValue(VIconHeightProperty); set => SetValue(VIconHeightProperty, value); }
        public Thickness VBorderThickness { get => GetValue(VBorderThicknessProperty); set => SetValue(VBorderThicknessProperty, value); }
        public IconType DefaultIconType { get => GetValue(DefaultIconTypeProperty); set => SetValue(DefaultIconTypeProperty, value); }

        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
        {
            base.OnPropertyChanged(change);

            if (change.Property == VBorderThicknessProperty)
                BorderThickness = VBorderThickness;
            else if (change.Property.OwnerType == typeof(VStatusButton))
                Atualizar();
        }

        private void Atualizar()
        {
            var marcado = VIsChecked;
            PseudoClasses.Set(":checked", marcado);

            var iconePadrao = DefaultIconType switch
            {
                IconType.Volante => Geometrias.Volante,
                IconType.Secoes => Geometrias.Secoes,
                _ => null
            };

            var geometria = (marcado ? VCheckedIcon : VUncheckedIcon) ?? VCheckedIcon ?? VUncheckedIcon ?? iconePadrao;
            icone.Data = geometria;
            icone.IsVisible = geometria is not null;
            icone.Width = VIconWidth;
            icone.Height = VIconHeight;
            icone.Foreground = marcado
                ? VCheckedIconForeground ?? IconeMarcadoPadrao
                : VUncheckedIconForeground ?? IconeDesmarcadoPadrao;

            var fundo = marcado
                ? Cores.Degrade(VCheckedBackground1, VCheckedBackground2) ?? FundoMarcadoPadrao
                : Cores.Degrade(VUncheckedBackground1, VUncheckedBackground2) ?? FundoDesmarcadoPadrao;
            Background = fundo;
            Cores.DefinirRecurso(this, "ButtonBackgroundPointerOver", fundo);
            Cores.DefinirRecurso(this, "ButtonBackgroundPressed", fundo);
        }
    }
}
