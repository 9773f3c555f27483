/*
 * Presentation models for the two autopilot setup screens, which share one base. The base wraps
 * the controller's section collection in a StatusPiloto and offers commands to go back, toggle a
 * section and start. It redraws the controller on the map whenever the controller updates or a new
 * map is set. Each subclass fixes its controller type and exposes the shared status through its
 * own wrapper; the two wrappers differ only in the property name.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Solribex.Apresentacao.Mapa3DLight.Avalonia;
using Solribex.Maquina.Cadastro.ServicoAplicacao.DominioControlador.ModuloNavegacao.TiposControlador;
using Solribex.Maquina.Controladores.ControladorNavegacao.ModeloApresentacao.Controladores;
using Solribex.Presentation.View;

namespace Solribex.Maquina.Controladores.AplicativoNavegacao.ModeloApresentacao
{
    /// <summary>Estado de um piloto automático: as seções do implemento.</summary>
    public sealed class StatusPiloto
    {
        /// <summary>
        /// Keeps the collection it is given, so changes to the sections show through the status.
        /// </summary>
        public StatusPiloto(ObservableCollection<Secao> secoes) => Secoes = secoes;

        public ObservableCollection<Secao> Secoes { get; }
    }

    public sealed class ControladorPilotoHidraulico
    {
        public ControladorPilotoHidraulico(StatusPiloto status) => Status = status;

        public StatusPiloto Status { get; }
    }

    public sealed class ControladorPilotoEletrico
    {
        public ControladorPilotoEletrico(StatusPiloto status) => StatusControlador = status;

        public StatusPiloto StatusControlador { get; }
    }

    public abstract class ModeloApresentacaoPiloto : ModeloObservavel, IDisposable
    {
        private readonly ModeloControladorVeiculoGenerico controlador;
        private IMapa? mapa;

        protected ModeloApresentacaoPiloto(ModeloControladorVeiculoGenerico controlador, INavegacaoTelas navegacao, IdentidadeTipoControladorNavegacao tipo)
        {
            this.controlador = controlador;
            // Status wraps the controller's own section collection rather than a copy.
            Status = new StatusPiloto(controlador.Controlador.Secoes);
            ComandoVoltar = new SynchronizedCommand(navegacao.Voltar);
            // Command parameters that are not a Secao are ignored.
            ComandoSecao = new SynchronizedCommand(secao => { if (secao is Secao s) controlador.AlternarSecao(s); });
            ComandoIniciar = new SynchronizedCommand(() =>
            {
                // The active controller type is set to this screen's type before the controller is
                // engaged.
                controlador.TipoControladorAtivo = tipo;
                controlador.Controlador.Engatado = true;
            });
            // Subscribed for the model's lifetime; Dispose removes it.
            controlador.Atualizado += AoAtualizar;
        }

        protected StatusPiloto Status { get; }

        public void Dispose() => controlador.Atualizado -= AoAtualizar;

        /// <summary>
        /// Passes the current map, which may still be null when no map view is attached.
        /// </summary>
        private void AoAtualizar(object? sender, EventArgs e) => controlador.DesenharNoMapa(Mapa);

        public IMapa? Mapa
        {
            get => mapa;
            set
            {
                mapa = value;
                controlador.DesenharNoMapa(mapa);
            }
        }

        public ICommand ComandoVoltar { get; }
        public ICommand ComandoSecao { get; }
        public ICommand ComandoIniciar { get; }
    }

    public sealed class ModeloApresentacaoConfiguracaoVeiculoPilotoHidraulico : ModeloApresentacaoPiloto
    {
        public ModeloApresentacaoConfiguracaoVeiculoPilotoHidraulico(ModeloControladorVeiculoGenerico controlador, INavegacaoTelas navegacao)
            : base(controlador, navegacao, IdentidadeTipoControladorNavegacao.PilotoHidraulico) =>
            Controlador = new ControladorPilotoHidraulico(Status);

        public ControladorPilotoHidraulico Controlador { get; }
    }

    public sealed class ModeloApresentacaoConfiguracaoVeiculoPilotoEletrico : ModeloApresentacaoPiloto
    {
        public ModeloApresentacaoConfiguracaoVeiculoPilotoEletrico(ModeloControladorVeiculoGenerico controlador, INavegacaoTelas navegacao)
            : base(controlador, navegacao, IdentidadeTipoControladorNavegacao.PilotoEletrico) =>
            Controlador = new ControladorPilotoEletrico(Status);

        public ControladorPilotoEletrico Controlador { get; }
    }
}
