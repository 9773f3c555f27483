/*
 * Builds, in code, the content of a pop-up for choosing and loading two files, a guide file and a
 * work file. CriarConteudoImportarArquivos lays out a fixed-size panel with a title, one icon and
 * one selection row per file, and a bottom row with Close and Load buttons. The icons come from
 * CriarIconeArquivo and the rows from CriarSelecaoArquivo. Every data binding except Close is made
 * by VincularAoGuia, so its path is read from the nearest ancestor
 * ApresentacaoConfiguracaoVeiculoGuia control and not from the pop-up's own DataContext. The Close
 * button instead reaches the enclosing DialogHost for its CloseDialogCommand.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Media.Imaging;
using Avalonia.Platform;
using Solribex.Apresentacao.Avalonia.Buttons;
using Solribex.Apresentacao.Avalonia.PopUp.DialogHostComp;
using Solribex.Apresentacao.Avalonia.Preview;
using Solribex.Maquina.Controladores.AplicativoNavegacao.ModeloApresentacao;
using Solribex.Maquina.Controladores.ControladorNavegacao.ModeloApresentacao;

namespace Solribex.Maquina.Controladores.AplicativoNavegacao.Apresentacao;

public partial class ApresentacaoConfiguracaoVeiculoGuia
{
    #region Conteudo do popup de importacao de arquivos

    /// <summary>
    /// Each call returns a new control tree. The grid has three columns: icons, a 32-pixel gap, and
    /// selection rows. Its seven rows are: title, 24-pixel gap, guide file (row 2), 32-pixel gap,
    /// work file (row 4), 40-pixel gap, and buttons (row 6). The Auto rows and columns size to
    /// their content. The title and the buttons span all three columns.
    /// </summary>
    private static Control CriarConteudoImportarArquivos()
    {
        Uri baseAssets = new Uri($"avares://{typeof(ApresentacaoConfiguracaoVeiculoGuia).Assembly.GetName().Name}/");

        // Both bottom buttons sit in the same grid cell (row 6, spanning all columns), one aligned
        // left and one right. Load is enabled through a MultiBinding with BoolConverters.Or over
        // the two "selected" flags. For example, a work file alone gives false OR true, which is
        // true. With no file chosen the result is false, so Load cannot run.
        return new Border
        {
            Background = new ImmutableSolidColorBrush(0xFF101010),
            CornerRadius = new CornerRadius(12.0),
            Height = 566.0,
            Width = 1008.0,
            Child = new Grid
            {
                ColumnDefinitions = new ColumnDefinitions("Auto,32,Auto"),
                HorizontalAlignment = HorizontalAlignment.Center,
                RowDefinitions = new RowDefinitions("Auto,24,Auto,32,Auto,40,Auto"),
                VerticalAlignment = VerticalAlignment.Center,
                Children =
                {
                    new Border
                    {
                        // Only the bottom edge has thickness, which draws an underline below the
                        // title. The gradient runs almost horizontally, from transparent at the
                        // left to the accent colour at the right, so the line fades in across its
                        // 864-pixel width.
                        BorderThickness = new Thickness(0.0, 0.0, 0.0, 1.0),
                        [Grid.ColumnSpanProperty] = 3,
                        [Grid.RowProperty] = 0,
                        Height = 64.0,
                        Width = 864.0,
                        BorderBrush = new LinearGradientBrush
                        {
                            EndPoint = new RelativePoint(1.0, 0.03, RelativeUnit.Relative),
                            StartPoint = new RelativePoint(0.0, 0.0, RelativeUnit.Relative),
                            GradientStops =
                            {
                                new GradientStop(Colors.Transparent, 0.0),
                                new GradientStop(Color.FromUInt32(0xFF5DE4FF), 1.0)
                            }
                        },
                        Child = new TextBlock
                        {
                            FontSize = 40.0,
                            FontWeight = FontWeight.Medium,
                            Foreground = new ImmutableSolidColorBrush(0xFF5DE4FF),
                            HorizontalAlignment = HorizontalAlignment.Left,
                            Margin = new Thickness(18.0, 0.0, 0.0, 0.0),
                            Text = StringsNavegacao.ImportarArquivos,
                            VerticalAlignment = VerticalAlignment.Center
                        }
                    },
                    CriarIconeArquivo(2, "/Assets/Line.png", 21.31, 39.32, baseAssets),
                    CriarSelecaoArquivo(2,
                        "BaseViewModel.ImportarArquivos.NomeArquivoGuia",
                        "BaseViewModel.ImportarArquivos.SelecionarArquivoGuiaCommand",
                        "BaseViewModel.ImportarArquivos.ArquivoGuiaSelecionado",
                        "BaseViewModel.ImportarArquivos.RemoverArquivoGuiaCommand"),
                    CriarIconeArquivo(4, "/Assets/WorkIcons.png", 56.0, 56.0, baseAssets),
                    CriarSelecaoArquivo(4,
                        "BaseViewModel.ImportarArquivos.NomeArquivoTrabalho",
                        "BaseViewModel.ImportarArquivos.SelecionarArquivoTrabalhoCommand",
                        "BaseViewModel.ImportarArquivos.ArquivoTrabalhoSelecionado",
                        "BaseViewModel.ImportarArquivos.RemoverArquivoTrabalhoCommand"),
                    new VButton
                    {
                        [!Button.CommandProperty] = new Binding("CloseDialogCommand")
                        {
                            RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor) { AncestorType = typeof(DialogHost) }
                        },
                        [Grid.ColumnProperty] = 0,
                        [Grid.ColumnSpanProperty] = 3,
                        [Grid.RowProperty] = 6,
                        Height = 70.0,
                        HorizontalAlignment = HorizontalAlignment.Left,
                        Margin = new Thickness(24.0, 0.0, 0.0, 0.0),
                        VBorderThickness = new Thickness(2.0),
                        VCornerRadius = new CornerRadius(100.0),
                        VFontSize = 32.0,
                        VNormalBackground = new ImmutableSolidColorBrush(Colors.Transparent),
                        VNormalBorderBrush = new ImmutableSolidColorBrush(0xFF9DFDFF),
                        VNormalForeground = new ImmutableSolidColorBrush(0xFF9DFDFF),
                        VPressedBackground = new ImmutableSolidColorBrush(0xFF43B6DB),
                        VPressedForeground = new ImmutableSolidColorBrush(Colors.Black),
                        VText = StringsNavegacao.Fechar,
                        VTextHorizontalAlignment = HorizontalAlignment.Center,
                        VTextVerticalAlignment = VerticalAlignment.Center,
                        Width = 172.0
                    },
                    new VButton
                    {
                        [!Button.CommandProperty] = VincularAoGuia("BaseViewModel.ImportarArquivos.CarregarCommand"),
                        [Grid.ColumnProperty] = 0,
                        [Grid.ColumnSpanProperty] = 3,
                        [Grid.RowProperty] = 6,
                        Height = 70.0,
                        HorizontalAlignment = HorizontalAlignment.Right,
                        Margin = new Thickness(0.0, 0.0, 24.0, 0.0),
                        VCornerRadius = new CornerRadius(100.0),
                        VFontSize = 32.0,
                        VNormalBackground = new ImmutableSolidColorBrush(0xFF5DE4FF),
                        VNormalForeground = new ImmutableSolidColorBrush(Colors.Black),
                        VPressedBackground = new ImmutableSolidColorBrush(0xFF43B6DB),
                        VPressedForeground = new ImmutableSolidColorBrush(Colors.Black),
                        VText = StringsNavegacao.Carregar,
                        VTextHorizontalAlignment = HorizontalAlignment.Center,
                        VTextVerticalAlignment = VerticalAlignment.Center,
                        Width = 172.0,
                        [!InputElement.IsEnabledProperty] = new MultiBinding
                        {
                            Converter = BoolConverters.Or,
                            Bindings =
                            {
                                VincularAoGuia("BaseViewModel.ImportarArquivos.ArquivoTrabalhoSelecionado"),
                                VincularAoGuia("BaseViewModel.ImportarArquivos.ArquivoGuiaSelecionado")
                            }
                        }
                    }
                }
            }
        };
    }

    /// <summary>
    /// Builds the square 120×120 frame for column 0 at the given row. The image inside is sized by
    /// largura and altura independently of the frame, which lets the two assets keep their own
    /// proportions.
    /// </summary>
    private static Border CriarIconeArquivo(int linha, string caminhoImagem, double largura, double altura,
        Uri baseAssets)
    {
        // The asset stream is disposed when the method returns, after the Bitmap has been
        // constructed from it.
        using var imagem = AssetLoader.Open(new Uri(caminhoImagem, UriKind.Relative), baseAssets);
        return new Border
        {
            BorderBrush = new ImmutableSolidColorBrush(0xFF5DE4FF),
            BorderThickness = new Thickness(3.0),
            CornerRadius = new CornerRadius(16.0),
            [Grid.ColumnProperty] = 0,
            [Grid.RowProperty] = linha,
            Height = 120.0,
            Width = 120.0,
            Child = new Image
            {
                Height = altura,
                HorizontalAlignment = HorizontalAlignment.Center,
                Source = new Bitmap(imagem),
                VerticalAlignment = VerticalAlignment.Center,
                Width = largura
            }
        };
    }

    /// <summary>
    /// Builds the row for one file in column 2. The row holds a 420-pixel box showing caminhoNome,
    /// a status button running caminhoSelecionar, and a delete button running caminhoRemover.
    /// caminhoSelecionado drives two things. It sets the status button's checked look through a
    /// one-way binding, which matches a read-only source property. It also sets the delete button's
    /// IsEnabled, so removal is only possible while a file is chosen. The icons come from the
    /// dynamic resources "Checked", "Mais" and "Lixeira".
    /// </summary>
    private static Border CriarSelecaoArquivo(int linha, string caminhoNome, string caminhoSelecionar,
        string caminhoSelecionado, string caminhoRemover)
    {
        return new Border
        {
            BorderBrush = new ImmutableSolidColorBrush(0xFF5DE4FF),
            BorderThickness = new Thickness(1.0),
            CornerRadius = new CornerRadius(8.0),
            [Grid.ColumnProperty] = 2,
            [Grid.RowProperty] = linha,
            Padding = new Thickness(16.0),
            Child = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                Spacing = 48.0,
                Children =
                {
                    new Border
                    {
                        // The bound name text is whatever the view model puts there. After a load,
                        // that is the import result message rather than a file name.
                        BorderBrush = new ImmutableSolidColorBrush(0xFF43B6DB),
                        BorderThickness = new Thickness(2.0),
                        CornerRadius = new CornerRadius(8.0),
                        Height = 80.0,
                        Width = 420.0,
                        Child = new TextBlock
                        {
                            FontSize = 32.0,
                            Foreground = new ImmutableSolidColorBrush(Colors.White),
                            HorizontalAlignment = HorizontalAlignment.Left,
                            Margin = new Thickness(10.0, 0.0, 0.0, 0.0),
                            [!TextBlock.TextProperty] = VincularAoGuia(caminhoNome),
                            VerticalAlignment = VerticalAlignment.Center
                        }
                    },
                    new VStatusButton
                    {
                        [!Button.CommandProperty] = VincularAoGuia(caminhoSelecionar),
                        CornerRadius = new CornerRadius(15.0),
                        Height = 80.0,
                        VBorderThickness = new Thickness(0.0),
                        VCheckedBackground1 = new ImmutableSolidColorBrush(0xFF76FD9E),
                        VCheckedBackground2 = new ImmutableSolidColorBrush(0xFF76FD9E),
                        [!VStatusButton.VCheckedIconProperty] = new DynamicResourceExtension("Checked"),
                        VCheckedIconForeground = new ImmutableSolidColorBrush(Colors.Black),
                        VIconHeight = 35.0,
                        VIconWidth = 35.0,
                        [!VStatusButton.VIsCheckedProperty] = VincularAoGuia(caminhoSelecionado, BindingMode.OneWay),
                        VUncheckedBackground1 = new ImmutableSolidColorBrush(0xFF5DE4FF),
                        VUncheckedBackground2 = new ImmutableSolidColorBrush(0xFF5DE4FF),
                        [!VStatusButton.VUncheckedIconProperty] = new DynamicResourceExtension("Mais"),
                        VUncheckedIconForeground = new ImmutableSolidColorBrush(Colors.Black),
                        Width = 80.0
                    },
                    new VButton
                    {
                        [!Button.CommandProperty] = VincularAoGuia(caminhoRemover),
                        Height = 80.0,
                        [!InputElement.IsEnabledProperty] = VincularAoGuia(caminhoSelecionado),
                        VBorderThickness = new Thickness(2.0),
                        VCornerRadius = new CornerRadius(16.0),
                        VIconNormalForeground = new ImmutableSolidColorBrush(0xFFE20613),
                        VIconOneHeight = 35.0,
                        VIconOneWidth = 35.0,
                        VIconPressedForeground = new ImmutableSolidColorBrush(0xFFFFA3A7),
                        VNormalBackground = new ImmutableSolidColorBrush(0xFFFFA3A7),
                        VNormalBorderBrush = new ImmutableSolidColorBrush(0xFFE20613),
                        [!VButton.VNormalIconOneProperty] = new DynamicResourceExtension("Lixeira"),
                        VPressedBackground = new ImmutableSolidColorBrush(0xFFE20613),
                        [!VButton.VPressedIconOneProperty] = new DynamicResourceExtension("Lixeira"),
                        Width = 80.0
                    }
                }
            }
        };
    }

    /// <summary>
    /// The binding source is the nearest ancestor of type ApresentacaoConfiguracaoVeiculoGuia, and
    /// the path is walked from that control. For example,
    /// "BaseViewModel.ImportarArquivos.CarregarCommand" reads BaseViewModel on the view, then
    /// ImportarArquivos, then the command. Until the target sits under such a view in the tree, the
    /// binding has no source. The mode is the binding default unless modo is passed.
    /// </summary>
    private static Binding VincularAoGuia(string caminho, BindingMode modo = BindingMode.Default)
    {
        // A new Binding is returned on every call, so each target property gets its own instance.
        return new Binding(caminho, modo)
        {
            RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor)
            {
                AncestorType = typeof(ApresentacaoConfiguracaoVeiculoGuia)
            }
        };
    }

    #endregion
}
