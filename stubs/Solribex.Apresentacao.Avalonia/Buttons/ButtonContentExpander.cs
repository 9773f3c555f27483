// Stand-in for the maker's control library (Solribex.Apresentacao.Avalonia): toggle button that opens/closes its content.
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Media;
using Solribex.Apresentacao.Avalonia.Comum;

namespace Solribex.Apresentacao.Avalonia.Buttons
{
    /// <summary>
    /// Botão (ícone aberto/fechado) seguido do conteúdo, que só aparece quando <see cref="IsExpanded"/>.
    /// Montado em código, sem template: o conteúdo fica na árvore lógica por baixo deste controle.
    /// </summary>
    public class ButtonContentExpander : ContentControl
    {
        public static readonly StyledProperty<bool> IsExpandedProperty =
            AvaloniaProperty.Register<ButtonContentExpander, bool>(nameof(IsExpanded), defaultBindingMode: BindingMode.TwoWay);
        public static readonly StyledProperty<ExpandDirection> ExpandDirectionProperty =
            AvaloniaProperty.Register<ButtonContentExpander, ExpandDirection>(nameof(ExpandDirection), ExpandDirection.Right);
        public static readonly StyledProperty<double> OpenLengthProperty =
            AvaloniaProperty.Register<ButtonContentExpander, double>(nameof(OpenLength), double.NaN);
        public static readonly StyledProperty<Geometry?> CbCheckedIconProperty =
            AvaloniaProperty.Register<ButtonContentExpander, Geometry?>(nameof(CbCheckedIcon));
        public static readonly StyledProperty<Geometry?> CbUncheckedIconProperty =
            AvaloniaProperty.Register<ButtonContentExpander, Geometry?>(nameof(CbUncheckedIcon));
        public static readonly StyledProperty<IBrush?> CbCheckedIconForegroundProperty =
            AvaloniaProperty.Register<ButtonContentExpander, IBrush?>(nameof(CbCheckedIconForeground));
        public static readonly StyledProperty<IBrush?> CbUncheckedIconForegroundProperty =
            AvaloniaProperty.Register<ButtonContentExpander, IBrush?>(nameof(CbUncheckedIconForeground));
        public static readonly StyledProperty<IBrush?> CbBackgroundCheckedProperty =
            AvaloniaProperty.Register<ButtonContentExpander, IBrush?>(nameof(CbBackgroundChecked));
        public static readonly StyledProperty<IBrush?> CbBackgroundUncheckedProperty =
            AvaloniaProperty.Register<ButtonContentExpander, IBrush?>(nameof(CbBackgroundUnchecked));

        private readonly StackPanel raiz = new();
        private readonly Button botao;
        private readonly PathIcon icone = new() { Width = 40, Height = 40 };
        private readonly Border caixa;
        private readonly PortaConteudo apresentador = new();

        public ButtonContentExpander()
        {
            botao = new Button
            {
                Name = "BotaoExpandir",
                Content = icone,
                MinWidth = 64,
                MinHeight = 64,
                Padding = new Thickness(16),
                HorizontalContentAlignment = HorizontalAlignment.Center,
                VerticalContentAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Stretch
            };
            botao.Click += (_, _) => SetCurrentValue(IsExpandedProperty, !IsExpanded);

            caixa = new Border { Name = "CaixaConteudo", ClipToBounds = true, Child = apresentador, IsVisible = false };

            // Sem template: a árvore é montada aqui e nenhum tema (nem o do tipo base) a substitui.

            Template = null;

            LogicalChildren.Add(raiz);
            VisualChildren.Add(raiz);
            Organizar();
            AtualizarAspecto();
        }

        /// <summary>Lançado quando passa a estar expandido.</summary>
        public event EventHandler? Expanded;

        public bool IsExpanded { get => GetValue(IsExpandedProperty); set => SetValue(IsExpandedProperty, value); }
        public ExpandDirection ExpandDirection { get => GetValue(ExpandDirectionProperty); set => SetValue(ExpandDirectionProperty, value); }
        public double OpenLength { get => GetValue(OpenLengthProperty); set => SetValue(OpenLengthProperty, value); }
        public Geometry? CbCheckedIcon { get => GetValue(CbCheckedIconProperty); set => SetValue(CbCheckedIconProperty, value); }
        public Geometry? CbUncheckedIcon { get => GetValue(CbUncheckedIconProperty); set => SetValue(CbUncheckedIconProperty, value); }
        public IBrush? CbCheckedIconForeground { get => GetValue(CbCheckedIconForegroundProperty); set => SetValue(CbCheckedIconForegroundProperty, value); }
        public IBrush? CbUncheckedIconForeground { get => GetValue(CbUncheckedIconForegroundProperty); set => SetValue(CbUncheckedIconForegroundProperty, value); }
        public IBrush? CbBackgroundChecked { get => GetValue(CbBackgroundCheckedProperty); set => SetValue(CbBackgroundCheckedProperty, value); }
        public IBrush? CbBackgroundUnchecked { get => GetValue(CbBackgroundUncheckedProperty); set => SetValue(CbBackgroundUncheckedProperty, value); }

        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
        {
            base.OnPropertyChanged(change);

            if (change.Property == ContentProperty)
            {
                apresentador.Mostrar(Content);
            }
            else if (change.Property == ExpandDirectionProperty)
            {
                Organizar();
                AtualizarAspecto();
            }
            else if (change.Property == IsExpandedProperty)
            {
                AtualizarAspecto();
                if (IsExpanded)
                    Expanded?.Invoke(this, EventArgs.Empty);
            }
            else if (change.Property.OwnerType == typeof(ButtonContentExpander))
            {
                AtualizarAspecto();
            }
        }

        private bool Horizontal => ExpandDirection is ExpandDirection.Left or ExpandDirection.Right;

        private void Organizar()
        {
            raiz.Children.Clear();
            raiz.Orientation = Horizontal ? Orientation.Horizontal : Orientation.Vertical;

            if (ExpandDirection is ExpandDirection.Right or ExpandDirection.Down)
            {
                raiz.Children.Add(botao);
                raiz.Children.Add(caixa);
            }
            else
            {
                raiz.Children.Add(caixa);
                raiz.Children.Add(botao);
            }
        }

        private void AtualizarAspecto()
        {
            var aberto = IsExpanded;
            caixa.IsVisible = aberto;

            if (Horizontal)
            {
                caixa.Width = OpenLength;
                caixa.ClearValue(HeightProperty);
            }
            else
            {
                caixa.Height = OpenLength;
                caixa.ClearValue(WidthProperty);
            }

            icone.Data = aberto ? CbCheckedIcon ?? CbUncheckedIcon : CbUncheckedIcon ?? CbCheckedIcon;
            var corIcone = aberto ? CbCheckedIconForeground : CbUncheckedIconForeground;
            if (corIcone is not null) icone.Foreground = corIcone; else icone.ClearValue(ForegroundProperty);

            var fundo = aberto ? CbBackgroundChecked : CbBackgroundUnchecked;
            if (fundo is not null) botao.Background = fundo; else botao.ClearValue(BackgroundProperty);
            Cores.DefinirRecurso(botao, "ButtonBackgroundPointerOver", fundo);
        }
    }
}
