// Stand-in for the maker's control library (Solribex.Apresentacao.Avalonia): light bar showing the distance off the guide line.
using System;
using System.Globalization;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Layout;
using Avalonia.Media;

namespace Solribex.Apresentacao.Graficos.Avalonia
{
    /// <summary>
    /// Fila de 10 leds de cada lado do centro e o texto da distância. Distância positiva acende os leds
    /// da direita, negativa os da esquerda, do centro para fora: um led por <see cref="DistanciaEntrePontosBarraDeLuz"/> metros.
    /// Abaixo de <see cref="MinimumDistanceInCm"/> mostra 0 e nenhum led.
    /// </summary>
    public class LightbarUI : TemplatedControl
    {
        private const int LedsPorLado = 10;

        private static readonly IBrush CorApagado = new SolidColorBrush(Color.Parse("#FF1E1E1E"));
        private static readonly IBrush CorAcesoSimples = new SolidColorBrush(Color.Parse("#FFFFC107"));
        private static readonly IBrush CorCentro = new SolidColorBrush(Color.Parse("#FF43B6DB"));

        public static readonly StyledProperty<double> DistanceProperty =
            AvaloniaProperty.Register<LightbarUI, double>(nameof(Distance));
        public static readonly StyledProperty<double> DistanciaEntrePontosBarraDeLuzProperty =
            AvaloniaProperty.Register<LightbarUI, double>(nameof(DistanciaEntrePontosBarraDeLuz), 0.1);
        public static readonly StyledProperty<bool> ExponentialArrowColorCalculationProperty =
            AvaloniaProperty.Register<LightbarUI, bool>(nameof(ExponentialArrowColorCalculation));
        public static readonly StyledProperty<double> MinimumDistanceInCmProperty =
            AvaloniaProperty.Register<LightbarUI, double>(nameof(MinimumDistanceInCm));
        public static readonly StyledProperty<int> NumberOfDigitsProperty =
            AvaloniaProperty.Register<LightbarUI, int>(nameof(NumberOfDigits), 2);
        public static readonly StyledProperty<bool> UseMeterProperty =
            AvaloniaProperty.Register<LightbarUI, bool>(nameof(UseMeter), true);

        private readonly Border[] ledsEsquerda = new Border[LedsPorLado];
        private readonly Border[] ledsDireita = new Border[LedsPorLado];
        private readonly TextBlock textoDistancia = new()
        {
            Name = "TextoDistancia",
            FontSize = 40,
            FontWeight = FontWeight.Bold,
            Foreground = Brushes.White,
            HorizontalAlignment = HorizontalAlignment.Center
        };

        public LightbarUI()
        {
            var fila = new StackPanel { Orientation = Orientation.Horizontal, Spacing = 6, HorizontalAlignment = HorizontalAlignment.Center };

            for (var i = LedsPorLado - 1; i >= 0; i--)
                fila.Children.Add(ledsEsquerda[i] = CriarLed("LedEsquerdo" + i));

            fila.Children.Add(new Border { Width = 8, Height = 56, CornerRadius = new CornerRadius(4), Background = CorCentro });

            for (var i = 0; i < LedsPorLado; i++)
                fila.Children.Add(ledsDireita[i] = CriarLed("LedDireito" + i));

            var raiz = new StackPanel
            {
                Spacing = 4,
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Center,
                Children = { fila, textoDistancia }
            };
            // Sem template: a árvore é montada aqui e nenhum tema (nem o do tipo base) a substitui.
            Template = null;
            LogicalChildren.Add(raiz);
            VisualChildren.Add(raiz);
            Atualizar();
        }

        /// <summary>Distância à linha em metros; o sinal diz o lado (positivo: direita).</summary>
        public double Distance { get => GetValue(DistanceProperty); set => SetValue(DistanceProperty, value); }
        /// <summary>Metros por led aceso.</summary>
        public double DistanciaEntrePontosBarraDeLuz { get => GetValue(DistanciaEntrePontosBarraDeLuzProperty); set => SetValue(DistanciaEntrePontosBarraDeLuzProperty, value); }
        public bool ExponentialArrowColorCalculation { get => GetValue(ExponentialArrowColorCalculationProperty); set => SetValue(ExponentialArrowColorCalculationProperty, value); }
        public double MinimumDistanceInCm { get => GetValue(MinimumDistanceInCmProperty); set => SetValue(MinimumDistanceInCmProperty, value); }
        public int NumberOfDigits { get => GetValue(NumberOfDigitsProperty); set => SetValue(NumberOfDigitsProperty, value); }
        public bool UseMeter { get => GetValue(UseMeterProperty); set => SetValue(UseMeterProperty, value); }

        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
        {
            base.OnPropertyChanged(change);

            if (change.Property.OwnerType == typeof(LightbarUI))
                Atualizar();
        }

        private static Border CriarLed(string nome) => new()
        {
            Name = nome,
            Width = 24,
            Height = 40,
            CornerRadius = new CornerRadius(4),
            Background = CorApagado,
            VerticalAlignment = VerticalAlignment.Center
        };

        private void Atualizar()
        {
            var distancia = double.IsFinite(Distance) ? Distance : 0;
            var absoluta = Math.Abs(distancia);
            if (absoluta * 100 < MinimumDistanceInCm)
                absoluta = 0;

            var acesos = 0;
            if (absoluta > 0 && DistanciaEntrePontosBarraDeLuz > 0)
                acesos = (int)Math.Min(LedsPorLado, Math.Floor(absoluta / DistanciaEntrePontosBarraDeLuz));

            for (var i = 0; i < LedsPorLado; i++)
            {
                var cor = i < acesos ? CorDoLed(i) : CorApagado;
                ledsDireita[i].Background = distancia > 0 ? cor : CorApagado;
                ledsEsquerda[i].Background = distancia < 0 ? cor : CorApagado;
            }

            var casas = Math.Clamp(NumberOfDigits, 0, 10);
            textoDistancia.Text = UseMeter
                ? absoluta.ToString("F" + casas, CultureInfo.CurrentCulture) + " m"
                : (absoluta * 100).ToString("F" + casas, CultureInfo.CurrentCulture) + " cm";
        }

        // Verde perto do centro, amarelo e depois vermelho para fora; com cálculo exponencial a cor muda mais depressa no fim.
        private IBrush CorDoLed(int indice)
        {
            if (!ExponentialArrowColorCalculation)
                return CorAcesoSimples;

            var t = Math.Pow((indice + 1) / (double)LedsPorLado, 2);
            byte vermelho = (byte)(t < 0.5 ? 255 * (t * 2) : 255);
            byte verde = (byte)(t < 0.5 ? 255 : 255 * (1 - (t - 0.5) * 2));
            return new SolidColorBrush(Color.FromRgb(vermelho, verde, 0));
        }
    }
}
