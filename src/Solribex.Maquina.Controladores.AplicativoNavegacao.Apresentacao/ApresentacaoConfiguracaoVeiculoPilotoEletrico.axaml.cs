/*
 * Code-behind for an Avalonia view typed to ModeloApresentacaoConfiguracaoVeiculoPilotoEletrico,
 * adding nothing beyond loading its markup.
 */
using System.Runtime.CompilerServices;
using Solribex.Apresentacao.Avalonia.Preview;
using Solribex.Apresentacao.Mapa3DLight.Avalonia;
using Solribex.Maquina.Apresentacao.Avalonia.Componentes.Navegacao;
using Solribex.Maquina.Controladores.AplicativoNavegacao.ModeloApresentacao;

namespace Solribex.Maquina.Controladores.AplicativoNavegacao.Apresentacao
{
    public partial class ApresentacaoConfiguracaoVeiculoPilotoEletrico : UserControl<ModeloApresentacaoConfiguracaoVeiculoPilotoEletrico, Void, Void>
    {
        public ApresentacaoConfiguracaoVeiculoPilotoEletrico()
        {
            // Loads the paired axaml markup into this control; without this call the control has
            // no visual content.
            InitializeComponent();
        }
    }
}
