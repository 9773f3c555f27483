/*
 * Pages the controller's alarms for one controller type, newest first, optionally filtered by
 * priority name. Every trigger (a page command, a new page size, a new filter or a change in the
 * controller's alarm collection) reruns IrPara. IrPara rebuilds the whole filtered list,
 * recomputes the page count, clamps the requested page and projects that page into display rows.
 * The constructor subscribes to the alarm collection and Dispose unsubscribes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using Solribex.Maquina.Cadastro.ServicoAplicacao.DominioControlador.ModuloNavegacao.TiposControlador;
using Solribex.Maquina.Controladores.ControladorNavegacao.ModeloApresentacao;
using Solribex.Maquina.Controladores.ControladorNavegacao.ModeloApresentacao.Controladores;
using Solribex.Presentation.View;

namespace Solribex.Maquina.Controladores.AplicativoNavegacao.ModeloApresentacao.Dados
{
    /// <summary>
    /// Display row whose date and time are preformatted as invariant-culture strings.
    /// </summary>
    public sealed record ItemAlarme(string Nome, string Data, string Hora, PrioridadeAlarme Prioridade, int Codigo);

    /// <summary>Alarmes do tipo de controlador, do mais novo ao mais antigo, em páginas, com filtro por prioridade.</summary>
    public sealed class ModeloApresentacaoListaDeAlarmes : ModeloObservavel, IDisposable
    {
        private readonly ModeloControladorVeiculoGenerico controlador;
        private readonly IdentidadeTipoControladorNavegacao tipo;
        private int itensPorPaginaSelecionado = 5;
        private string filtroSelecionado = StringsNavegacao.Todos;
        /// <summary>
        /// Both are null when the filtered list is empty; otherwise they are 1-based, with
        /// PaginaAtual kept within 1..TotalPaginas.
        /// </summary>
        private int? paginaAtual, totalPaginas;
        private IReadOnlyList<ItemAlarme> alarmesPagina = Array.Empty<ItemAlarme>();

        public ModeloApresentacaoListaDeAlarmes(ModeloControladorVeiculoGenerico controlador, INavegacaoTelas navegacao, IdentidadeTipoControladorNavegacao tipo)
        {
            this.controlador = controlador;
            this.tipo = tipo;
            PrimeiraPaginaCommand = new SynchronizedCommand(() => IrPara(1));
            // Previous from page 1 requests page 0 and next from the last page requests one past
            // it; IrPara clamps both back into range.
            PaginaAnteriorCommand = new SynchronizedCommand(() => IrPara((PaginaAtual ?? 1) - 1));
            ProximaPaginaCommand = new SynchronizedCommand(() => IrPara((PaginaAtual ?? 1) + 1));
            UltimaPaginaCommand = new SynchronizedCommand(() => IrPara(TotalPaginas ?? 1));
            VoltarCommand = new SynchronizedCommand(navegacao.Voltar);
            controlador.Alarmes.CollectionChanged += AoMudarAlarmes;
            IrPara(1);
        }

        /// <summary>Quantidades de linhas que cabem na tabela.</summary>
        public IReadOnlyList<int> OpcoesItensPorPagina { get; } = new[] { 1, 2, 3, 4, 5 };

        public IReadOnlyList<string> Filtros { get; } =
            new[] { StringsNavegacao.Todos }.Concat(Enum.GetNames<PrioridadeAlarme>()).ToList();

        public int ItensPorPaginaSelecionado
        {
            get => itensPorPaginaSelecionado;
            // Values below 1 are raised to 1, which keeps the page-count division away from zero.
            // A real change, as reported by Definir, returns to page 1.
            set { if (Definir(ref itensPorPaginaSelecionado, Math.Max(1, value))) IrPara(1); }
        }

        public string FiltroSelecionado
        {
            get => filtroSelecionado;
            set { if (Definir(ref filtroSelecionado, value ?? StringsNavegacao.Todos)) IrPara(1); }
        }

        public IReadOnlyList<ItemAlarme> AlarmesPagina { get => alarmesPagina; private set => Definir(ref alarmesPagina, value); }

        /// <summary>Null quando não há alarme.</summary>
        public int? PaginaAtual { get => paginaAtual; private set => Definir(ref paginaAtual, value); }

        public int? TotalPaginas { get => totalPaginas; private set => Definir(ref totalPaginas, value); }

        public bool NenhumAlarme => TotalPaginas is null;

        public ICommand PrimeiraPaginaCommand { get; }
        public ICommand PaginaAnteriorCommand { get; }
        public ICommand ProximaPaginaCommand { get; }
        public ICommand UltimaPaginaCommand { get; }
        public ICommand VoltarCommand { get; }

        public void Dispose() => controlador.Alarmes.CollectionChanged -= AoMudarAlarmes;

        /// <summary>
        /// Requests the current page again, so a shrinking list clamps it instead of leaving an
        /// empty page.
        /// </summary>
        private void AoMudarAlarmes(object? sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e) => IrPara(PaginaAtual ?? 1);

        private void IrPara(int pagina)
        {
            var alarmes = controlador.Alarmes
                .Where(a => a.Tipo == tipo && (FiltroSelecionado == StringsNavegacao.Todos || a.Prioridade.ToString() == FiltroSelecionado))
                .OrderByDescending(a => a.DataHora)
                .ToList();
            // Ceiling division: 11 alarms at 5 per page give (11 + 4) / 5 = 3 pages, and 0 alarms
            // give 0.
            var total = (alarmes.Count + ItensPorPaginaSelecionado - 1) / ItensPorPaginaSelecionado;
            TotalPaginas = total == 0 ? null : total;
            PaginaAtual = total == 0 ? null : Math.Clamp(pagina, 1, total);
            // NenhumAlarme is derived from TotalPaginas, so its change is raised by hand.
            Notificar(nameof(NenhumAlarme));
            // Page 3 of the 11-alarm example skips 10 rows and takes the single remaining alarm;
            // with no alarms it takes from an empty list.
            AlarmesPagina = alarmes
                .Skip(((PaginaAtual ?? 1) - 1) * ItensPorPaginaSelecionado)
                .Take(ItensPorPaginaSelecionado)
                .Select(a => new ItemAlarme(a.Nome, a.DataHora.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture),
                    a.DataHora.ToString("HH:mm:ss", CultureInfo.InvariantCulture), a.Prioridade, a.Codigo))
                .ToList();
        }
    }
}
