// Stand-in for the maker's control library (Solribex.Apresentacao.Avalonia): speed as text plus a bar filled Speed/MaxSpeed.
using System;
using System.Globalization;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Layout;
using Avalonia.Media;

namespace Solribex.Apresentacao.Avalonia.Velocimetros
{
    public class BarGraphicSpeedometer : TemplatedControl
    {
        private const double LarguraBarra = 200;

        public static readonly StyledProperty<double> SpeedProperty =
            AvaloniaProperty.Register<BarGraphicSpeedometer, double>(nameof(Speed));
        public static readonly StyledProperty<double> MaxSpeedProperty =
            AvaloniaProperty.Register<BarGraphicSpeedometer, double>(nameof(MaxSpeed), 40);
        public static readonly StyledProperty<int> VDecimalPlacesProperty =
            AvaloniaProperty.Register<BarGraphicSpeedometer, int>(nameof(VDecimalPlaces), 1);

        private readonly TextBlock textoVelocidade = new()
        {
            Name = "TextoVelocidade",
            FontSize = 56,
            FontWeight = FontWeight.Bold,
            Foreground = Brushes.White,
            HorizontalAlignment = HorizontalAlignment.Center
        };

        private readonly Border preenchimento = new()
        {
            Name = "BarraVelocidade",
            Background = new SolidColorBrush(Color.Parse("#FF43B6DB")),
            CornerRadius = new CornerRadius(7),
            HorizontalAlignment = HorizontalAlignment.Left,
            Width = 0
        };

        public BarGraphicSpeedometer()
        {
            var raiz = new StackPanel
            {
                Spacing = 6,
                Children =
                {
                    textoVelocidade,
                    new Panel
                    {
                        Width = LarguraBarra,
                        Height = 14,
                        Children =
                        {
                            new Border { Background = new SolidColorBrush(Color.Parse("#FF303030")), CornerRadius = new CornerRadius(7) },
                            preenchimento
                        }
                    }
                }
            };
            // Sem template: a árvore é montada aqui e nenhum tema (nem o do tipo base) a substitui.
            Template = null;
            LogicalChildren.Add(raiz);
            VisualChildren.Add(raiz);
            Atualizar();
        }

        public double Speed { get => GetValue(SpeedProperty); set => SetValue(SpeedProperty, value); }
        public double MaxSpeed { get => GetValue(MaxSpeedProperty); set => SetValue(MaxSpeedProperty, value); }
        public int VDecimalPlaces { get => GetValue(VDecimalPlacesProperty); set => SetValue(VDecimalPlacesProperty, value); }

        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
        {
            base.OnPropertyChanged(change);

            if (change.Property.OwnerType == typeof(BarGraphicSpeedometer))
                Atualizar();
        }

        private void Atualizar()
        {
            var velocidade = double.IsFinite(Speed) ? Speed : 0;
            var casas = Math.Clamp(VDecimalPlaces, 0, 10);
            textoVelocidade.Text = velocidade.ToString("F" + casas, CultureInfo.CurrentCulture);

            var fracao = MaxSpeed > 0 ? Math.Clamp(velocidade / MaxSpeed, 0, 1) : 0;
            preenchimento.Width = LarguraBarra * fracao;
        }
    }
}
