/*
 * Code-behind for the vehicle report view, a user control typed by the report presentation model
 * and the navigation controller type identity; the constructor only loads its markup.
 */
using Solribex.Apresentacao.Avalonia.Preview;
using Solribex.Maquina.Controladores.AplicativoNavegacao.ModeloApresentacao.Dados;
using Solribex.Maquina.Cadastro.ServicoAplicacao.DominioControlador.ModuloNavegacao.TiposControlador;

namespace Solribex.Maquina.Controladores.AplicativoNavegacao.Apresentacao.Dados
{
    public partial class ApresentacaoRelatorioVeiculo : UserControl<ModeloApresentacaoRelatorioVeiculo, IdentidadeTipoControladorNavegacao, Void>
    {
        #region Constructors
        public ApresentacaoRelatorioVeiculo()
        {
            InitializeComponent();
        }
        #endregion
    }
}
