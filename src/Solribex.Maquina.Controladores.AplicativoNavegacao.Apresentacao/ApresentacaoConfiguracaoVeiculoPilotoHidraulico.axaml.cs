/*
 * Code-behind for an Avalonia user control typed to the hydraulic pilot vehicle configuration
 * presentation model, which loads its XAML layout when constructed.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

using Solribex.Apresentacao.Avalonia.Preview;
using Solribex.Maquina.Controladores.AplicativoNavegacao.ModeloApresentacao;

namespace Solribex.Maquina.Controladores.AplicativoNavegacao.Apresentacao;

public partial class ApresentacaoConfiguracaoVeiculoPilotoHidraulico: UserControl<ModeloApresentacaoConfiguracaoVeiculoPilotoHidraulico, Void, Void>
{
  public ApresentacaoConfiguracaoVeiculoPilotoHidraulico( )
  {
    // Builds the visual tree from the markup, so it must run before the control is shown.
    InitializeComponent( );
  }

}
