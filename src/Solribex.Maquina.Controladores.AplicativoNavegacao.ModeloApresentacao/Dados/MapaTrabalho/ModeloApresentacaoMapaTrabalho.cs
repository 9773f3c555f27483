/*
 * Shows the work samples recorded for one controller type as map points, each colored by the band
 * of a chosen legend over the chosen sensor's values. The constructor starts loading without
 * awaiting it: the load waits until the controller stops loading telemetry, filters a copy of the
 * samples by type on a worker thread, then centers, draws and only then subscribes to controller
 * updates. Changing sensor or legend rebuilds the bands and redraws, and setting Mapa draws at
 * once. Dispose sets a flag and unsubscribes, so a load still running ends before it clears the
 * loading state, centers, draws or subscribes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Avalonia.Media;
using Solribex.Apresentacao.Mapa3DLight.Avalonia;
using Solribex.Mapa.Mensagens.Mapas.Dados;
using Solribex.Maquina.Cadastro.ServicoAplicacao.DominioControlador.ModuloNavegacao.TiposControlador;
using Solribex.Maquina.Controladores.ControladorNavegacao.ModeloApresentacao;
using Solribex.Maquina.Controladores.ControladorNavegacao.ModeloApresentacao.Controladores;
using Solribex.Presentation.View;

namespace Solribex.Maquina.Controladores.AplicativoNavegacao.ModeloApresentacao.Dados.MapaTrabalho
{
    /// <summary>Faixa de valores de uma legenda e a cor das amostras dentro dela.</summary>
    public sealed record FaixaLegenda(double VelocidadeMinima, double VelocidadeMaxima, Color Cor);

    /// <summary>O trabalho registrado para um tipo de controlador, colorido pelo sensor e legenda escolhidos.</summary>
    public sealed class ModeloApresentacaoMapaTrabalho : ModeloObservavel, IDisposable
    {
        /// <summary>
        /// Band colors from lowest to highest. With n bands, band i takes Cores[i*4/(n-1)], so 3
        /// bands give red, yellow and green, and 5 bands use all five colors.
        /// </summary>
        private static readonly Color[] Cores = { Colors.Red, Colors.Orange, Colors.Yellow, Colors.YellowGreen, Colors.Green };
        /// <summary>
        /// Legend names mapped to band counts; the keys also fill Legendas.
        /// </summary>
        private static readonly Dictionary<string, int> FaixasPorLegenda = new() { ["3 faixas"] = 3, ["5 faixas"] = 5 };

        private readonly ModeloControladorVeiculoGenerico controlador;
        private readonly IdentidadeTipoControladorNavegacao tipo;
        /// <summary>
        /// Only samples of this controller type. The list is replaced as a whole on each update,
        /// and its last item feeds the live readouts.
        /// </summary>
        private IReadOnlyList<Amostra> amostras = Array.Empty<Amostra>();
        private IReadOnlyList<FaixaLegenda> listaDeAlarmes = Array.Empty<FaixaLegenda>();
        private IMapa? mapa;
        /// <summary>
        /// carregando stays true until the first load finishes; descartado is set by Dispose and
        /// checked after the worker-thread filter returns.
        /// </summary>
        private bool carregando = true, isPopUpDisplayed, descartado;
        private string? nomeSensorSelecionado, nomeLegendaSelecionada;

        public ModeloApresentacaoMapaTrabalho(ModeloControladorVeiculoGenerico controlador, INavegacaoTelas navegacao, IdentidadeTipoControladorNavegacao tipo)
        {
            this.controlador = controlador;
            this.tipo = tipo;
            ComandoVoltar = new SynchronizedCommand(navegacao.Voltar);
            ComandoZoomInMaisPerto = new SynchronizedCommand(() => Mapa?.AumentarZoom());
            ComandoZoomInMaisLonge = new SynchronizedCommand(() => Mapa?.DiminuirZoom());
            ComandoCentralizarMapa = new SynchronizedCommand(Centralizar);
            // The task is discarded, so the constructor returns before any samples exist.
            _ = Carregar();
        }

        public event EventHandler<(string titulo, string descricao)>? ShowPopupErro;

        public IReadOnlyList<string> Sensores { get; } = new[] { StringsNavegacao.Velocidade, StringsNavegacao.DistanciaDaLinha };

        public IReadOnlyList<string> Legendas { get; } = FaixasPorLegenda.Keys.ToList();

        public bool Carregando { get => carregando; private set => Definir(ref carregando, value); }

        public bool IsPopUpDisplayed { get => isPopUpDisplayed; set => Definir(ref isPopUpDisplayed, value); }

        public string? NomeSensorSelecionado { get => nomeSensorSelecionado; set => Definir(ref nomeSensorSelecionado, value); }

        public string? NomeLegendaSelecionada { get => nomeLegendaSelecionada; set => Definir(ref nomeLegendaSelecionada, value); }

        /// <summary>As faixas da legenda escolhida.</summary>
        public IReadOnlyList<FaixaLegenda> ListaDeAlarmes { get => listaDeAlarmes; private set => Definir(ref listaDeAlarmes, value); }

        public double LatestVelocidade => amostras.Count > 0 ? amostras[^1].VelocidadeKmH : 0;

        public double DistanciaAmostraParaLinha => amostras.Count > 0 ? amostras[^1].DistanciaLinha : 0;

        public IMapa? Mapa
        {
            get => mapa;
            set
            {
                mapa = value;
                Desenhar();
            }
        }

        public ICommand ComandoVoltar { get; }
        public ICommand ComandoZoomInMaisPerto { get; }
        public ICommand ComandoZoomInMaisLonge { get; }
        public ICommand ComandoCentralizarMapa { get; }

        public Task TaskAlterarSensor()
        {
            // Bands are rebuilt only when a legend is chosen, because their bounds come from the
            // selected sensor's values. With no legend the list stays empty and CorDe paints every
            // point white.
            if (NomeLegendaSelecionada is not null) ListaDeAlarmes = CalcularFaixas();
            Desenhar();
            return Task.CompletedTask;
        }

        public Task TaskAlterarLegenda()
        {
            // With no samples or an unknown legend, CalcularFaixas returns an empty list and every
            // point draws white.
            ListaDeAlarmes = CalcularFaixas();
            Desenhar();
            return Task.CompletedTask;
        }

        // Espera o controlador carregar as telemetrias; depois segue as novas amostras.
        private async Task Carregar()
        {
            var carregadas = new TaskCompletionSource();
            // Completes the wait once CarregandoTelemetrias is false; TrySetResult makes repeated
            // events harmless.
            PropertyChangedEventHandler aoMudar = (_, _) => { if (!controlador.CarregandoTelemetrias) carregadas.TrySetResult(); };
            controlador.PropertyChanged += aoMudar;
            // Called once by hand so that a controller that has already finished loading ends the
            // wait without needing an event.
            aoMudar(this, new PropertyChangedEventArgs(null));
            await carregadas.Task;
            controlador.PropertyChanged -= aoMudar;
            // Copies the collection first, so the worker thread filters the copy rather than the
            // controller's collection.
            var registradas = controlador.Amostras.ToList();
            AtualizarAmostras(await Task.Run(() => DoTipo(registradas)));
            // A disposal during the load returns here, before the handler is attached, so no
            // subscription is left behind.
            if (descartado) return; // Voltar saiu da tela durante a carga.
            Carregando = false;
            // An empty result after loading raises the no-work popup; the map still gets centered
            // (a no-op) and drawn empty.
            if (amostras.Count == 0)
                ShowPopupErro?.Invoke(this, (StringsNavegacao.SemTrabalhoRegistradoTitulo, StringsNavegacao.SemTrabalhoRegistrado));
            Centralizar();
            Desenhar();
            controlador.Atualizado += AoAtualizar;
        }

        public void Dispose()
        {
            descartado = true;
            controlador.Atualizado -= AoAtualizar;
        }

        private void AoAtualizar(object? sender, EventArgs e)
        {
            // Filters on the thread that raised the update, unlike the initial load.
            AtualizarAmostras(DoTipo(controlador.Amostras));
            Desenhar();
        }

        private List<Amostra> DoTipo(IEnumerable<Amostra> registradas) => registradas.Where(a => a.Tipo == tipo).ToList();

        private void AtualizarAmostras(List<Amostra> doTipo)
        {
            amostras = doTipo;
            // Both readouts are computed from the last sample, so their change is raised by hand.
            Notificar(nameof(LatestVelocidade));
            Notificar(nameof(DistanciaAmostraParaLinha));
        }

        /// <summary>
        /// Distance is made absolute so samples on either side of the line share bands. Any other
        /// sensor name, none included, falls back to speed.
        /// </summary>
        private double Valor(Amostra amostra) =>
            NomeSensorSelecionado == StringsNavegacao.DistanciaDaLinha ? Math.Abs(amostra.DistanciaLinha) : amostra.VelocidadeKmH;

        private IReadOnlyList<FaixaLegenda> CalcularFaixas()
        {
            // An empty list comes back when there are no samples, no legend, or a name missing
            // from FaixasPorLegenda.
            if (amostras.Count == 0 || NomeLegendaSelecionada is null || !FaixasPorLegenda.TryGetValue(NomeLegendaSelecionada, out var quantidade))
                return Array.Empty<FaixaLegenda>();
            // Equal-width bands over the observed range: speeds from 2 to 12 with 5 bands give
            // passo 2 and bands 2–4, 4–6, …, 10–12. If every value is equal, passo is 0 and every
            // band collapses to that value.
            double minimo = amostras.Min(Valor), passo = (amostras.Max(Valor) - minimo) / quantidade;
            return Enumerable.Range(0, quantidade)
                .Select(i => new FaixaLegenda(minimo + i * passo, minimo + (i + 1) * passo, Cores[i * (Cores.Length - 1) / Math.Max(1, quantidade - 1)]))
                .ToList();
        }

        private Color CorDe(Amostra amostra)
        {
            var valor = Valor(amostra);
            // Uses the first band whose upper bound reaches the value, so in the 2–12 example a
            // value of 5 skips 2–4 and lands in 4–6 (orange). A value above every bound takes the
            // last band; with no bands the point is white.
            var faixa = ListaDeAlarmes.FirstOrDefault(f => valor <= f.VelocidadeMaxima) ?? ListaDeAlarmes.LastOrDefault();
            return faixa?.Cor ?? Colors.White;
        }

        private void Desenhar() =>
            Mapa?.DefinirCamada("trabalho", amostras.Select(a => new ElementoMapa(new[] { a.Posicao }, CorDe(a), TipoElementoMapa.Pontos)).ToList());

        private void Centralizar()
        {
            // Centers on the middle of the samples' bounding box: X from 10 to 30 and Y from 0 to
            // 8 give (20, 4).
            if (amostras.Count == 0) return;
            Mapa?.Centralizar(new PontoMapa((amostras.Min(a => a.Posicao.X) + amostras.Max(a => a.Posicao.X)) / 2,
                (amostras.Min(a => a.Posicao.Y) + amostras.Max(a => a.Posicao.Y)) / 2));
        }
    }
}
