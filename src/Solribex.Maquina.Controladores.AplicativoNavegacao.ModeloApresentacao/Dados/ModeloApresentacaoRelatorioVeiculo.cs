/*
 * Exposes the vehicle's work figures for one controller type, converted for display. The
 * constructor computes the figures once and subscribes to controller updates. Each update
 * recomputes them and raises a change for every property, and Dispose unsubscribes.
 */
using System;
using System.Windows.Input;
using Solribex.Maquina.Cadastro.ServicoAplicacao.DominioControlador.ModuloNavegacao.TiposControlador;
using Solribex.Maquina.Controladores.ControladorNavegacao.ModeloApresentacao.Controladores;
using Solribex.Presentation.View;

namespace Solribex.Maquina.Controladores.AplicativoNavegacao.ModeloApresentacao.Dados
{
    /// <summary>Figuras de trabalho do veículo registradas para um tipo de controlador.</summary>
    public sealed class ModeloApresentacaoRelatorioVeiculo : ModeloObservavel, IDisposable
    {
        private readonly ModeloControladorVeiculoGenerico controlador;
        private readonly IdentidadeTipoControladorNavegacao tipo;
        private FigurasTrabalho figuras = new();

        public ModeloApresentacaoRelatorioVeiculo(ModeloControladorVeiculoGenerico controlador, INavegacaoTelas navegacao, IdentidadeTipoControladorNavegacao tipo)
        {
            this.controlador = controlador;
            this.tipo = tipo;
            ComandoVoltar = new SynchronizedCommand(navegacao.Voltar);
            controlador.Atualizado += AoAtualizar;
            Atualizar();
        }

        /// <summary>Hectares.</summary>
        public double AreaTrabalhada => figuras.AreaM2 / 10000;

        /// <summary>Quilômetros.</summary>
        public double DistanciaPercorrida => figuras.DistanciaM / 1000;

        public double TempoTrabalhado => figuras.TempoTrabalhado;
        public double TempoParado => figuras.TempoParado;
        public double TempoManobra => figuras.TempoManobra;
        /// <summary>
        /// Taken from the controller's statistics, not from the per-type figures.
        /// </summary>
        public double AreaContorno => controlador.Estatisticas.AreaContorno;
        public ICommand ComandoVoltar { get; }

        public void Dispose() => controlador.Atualizado -= AoAtualizar;

        private void AoAtualizar(object? sender, EventArgs e) => Atualizar();

        private void Atualizar()
        {
            // Notificar(null) signals a change to every property, which also covers the derived
            // hectare and kilometre values.
            figuras = controlador.CalcularFiguras(tipo);
            Notificar(null);
        }
    }
}
