// Stand-in for the navigation-controller module's presentation model (Solribex.Maquina.Controladores.ControladorNavegacao):
// the vehicle's controller as the screens see it, fed by the device's samples. Lines, border, flag, realignment,
// distances, areas and times are computed from the positions.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Avalonia.Media;
using Solribex.Apresentacao.Mapa3DLight.Avalonia;
using Solribex.Mapa.Mensagens.Mapas.Dados;
using Solribex.Maquina.Cadastro.ServicoAplicacao.DominioControlador.ModuloNavegacao.TiposControlador;
using Solribex.Maquina.Controladores.ControladorNavegacao.Dispositivo;
using Solribex.Presentation.View;

namespace Solribex.Maquina.Controladores.ControladorNavegacao.ModeloApresentacao.Controladores
{
    public sealed class ModeloControladorVeiculoGenerico : ModeloObservavel
    {
        private readonly List<bool> secoesDispositivoAnteriores = new();
        private readonly FigurasTrabalho figuras = new();
        private bool modoNavegacao, carregandoTelemetrias = true, importandoLinhas, controladorInitialized;
        private UnidadeVelocidade unidadeVelocidade = UnidadeVelocidade.KmH;
        private PontoGeografico? comandoNavegacao;
        private Amostra? ultimaAmostraDispositivo;
        private int trechosImportados;

        public ModeloControladorVeiculoGenerico()
        {
            ControlRealinhar = new ControlRealinhar(ControlLinhas, Recalcular);
        }

        /// <summary>Avisa que o estado mudou e o mapa deve ser redesenhado.</summary>
        public event EventHandler? Atualizado;

        public Telemetria Telemetria { get; } = new();
        public Estatisticas Estatisticas { get; } = new();
        public Tempos Tempos { get; } = new();
        public Navegacao Navegacao { get; } = new();
        public Controlador Controlador { get; } = new();
        public Configuracao Configuracao { get; } = new();
        public Parametros Parametros { get; } = new();
        public ControlLinhas ControlLinhas { get; } = new();
        public ControlBordadura ControlBordadura { get; } = new();
        public ControlBandeira ControlBandeira { get; } = new();
        public ControlRealinhar ControlRealinhar { get; }
        public ObservableCollection<Alarme> Alarmes { get; } = new();
        public List<Amostra> Amostras { get; } = new();

        /// <summary>Tipo de controlador em operação: as amostras e os alarmes são registrados para ele.</summary>
        public IdentidadeTipoControladorNavegacao TipoControladorAtivo { get; set; } = IdentidadeTipoControladorNavegacao.Guia;

        public ICommand? VoltarMenuPrincipalCommand { get; set; }

        public UnidadeVelocidade UnidadeVelocidade { get => unidadeVelocidade; set => Definir(ref unidadeVelocidade, value); }
        public bool ModoNavegacao { get => modoNavegacao; set => Definir(ref modoNavegacao, value); }
        public bool CarregandoTelemetrias { get => carregandoTelemetrias; set => Definir(ref carregandoTelemetrias, value); }
        public bool ImportandoLinhas { get => importandoLinhas; private set => Definir(ref importandoLinhas, value); }
        public bool ControladorInitialized { get => controladorInitialized; private set => Definir(ref controladorInitialized, value); }

        /// <summary>Último ponto de navegação comandado.</summary>
        public PontoGeografico? ComandoNavegacao { get => comandoNavegacao; private set => Definir(ref comandoNavegacao, value); }

        private PontoMapa? PosicaoAtual => Controlador.Posicao.Ponto;

        #region Amostras do dispositivo
        public void ProcessarAmostra(AmostraDispositivo amostra)
        {
            var posicao = new PontoGeografico(amostra.Longitude, amostra.Latitude) * Datum.Wgs84.MedidasMundial;
            AplicarSecoesDispositivo(amostra.Secoes);

            Controlador.Posicao.Ponto = posicao;
            Controlador.Posicao.Rumo = amostra.Rumo;
            Telemetria.Velocidade = amostra.VelocidadeKmH / 3.6;
            ControlLinhas.Acompanhar(posicao);
            ControlBordadura.Acompanhar(posicao);
            ControlBandeira.Acompanhar(posicao, amostra.Rumo);
            Telemetria.DistanciaLinha = ControlLinhas.LinhaAtual?.Distancia(posicao) ?? 0;

            ultimaAmostraDispositivo = Registrar(ultimaAmostraDispositivo, amostra, new Amostra(amostra.DataHora, posicao, amostra.VelocidadeKmH,
                Controlador.Secoes.Select(s => s.Ligada).ToList(), Telemetria.DistanciaLinha, TipoControladorAtivo, 0));
            AtualizarFiguras();

            CarregandoTelemetrias = false;
            ControladorInitialized = true;
            Atualizado?.Invoke(this, EventArgs.Empty);
        }

        // Soma as figuras desde a amostra anterior do mesmo trecho e registra a amostra e o seu alarme.
        private Amostra Registrar(Amostra? anterior, AmostraDispositivo amostra, Amostra registro)
        {
            if (anterior is not null) figuras.Somar(anterior, registro, Configuracao.LarguraSecao);
            Amostras.Add(registro);
            if (amostra.Alarme is { } alarme)
                Alarmes.Add(new Alarme(amostra.DataHora, alarme.Codigo, alarme.Nome, alarme.Prioridade, TipoControladorAtivo));
            return registro;
        }

        private void AtualizarFiguras()
        {
            Estatisticas.AreaTrabalhada = figuras.AreaM2 / 10000;
            Estatisticas.DistanciaPercorrida = figuras.DistanciaM / 1000;
            Estatisticas.TempoTrabalhado = Tempos.TempoTrabalhado = figuras.TempoTrabalhado;
            Tempos.TempoParado = figuras.TempoParado;
            Tempos.TempoManobra = figuras.TempoManobra;
        }

        // Com seções automáticas, uma seção segue o dispositivo quando ele a muda; o comando manual vale até lá.
        private void AplicarSecoesDispositivo(IReadOnlyList<bool> secoes)
        {
            while (Controlador.Secoes.Count < secoes.Count)
                Controlador.Secoes.Add(new Secao(secoes[Controlador.Secoes.Count]));
            for (var i = 0; i < secoes.Count; i++)
            {
                var mudou = i >= secoesDispositivoAnteriores.Count || secoesDispositivoAnteriores[i] != secoes[i];
                if (Controlador.SecoesAutomaticas && mudou) Controlador.Secoes[i].Ligada = secoes[i];
            }
            secoesDispositivoAnteriores.Clear();
            secoesDispositivoAnteriores.AddRange(secoes);
        }

        /// <summary>Figuras de trabalho das amostras registradas para um tipo de controlador.</summary>
        public FigurasTrabalho CalcularFiguras(IdentidadeTipoControladorNavegacao tipo) =>
            FigurasTrabalho.Calcular(Amostras.Where(a => a.Tipo == tipo), Configuracao.LarguraSecao);
        #endregion

        #region Comandos do controlador
        public void AlternarSecao(Secao secao) => secao.Ligada = !secao.Ligada;

        public void AlternarSecoesAutomaticas() => Controlador.SecoesAutomaticas = !Controlador.SecoesAutomaticas;

        public void AlternarEngate() => Controlador.Engatado = !Controlador.Engatado;

        public void EnviarComandoNavegacao(double longitude, double latitude)
        {
            ComandoNavegacao = new PontoGeografico(longitude, latitude);
            Atualizado?.Invoke(this, EventArgs.Empty);
        }

        public Task MarcarPontoA()
        {
            if (PosicaoAtual is { } posicao) ControlLinhas.IniciarCriacao(posicao);
            Atualizado?.Invoke(this, EventArgs.Empty);
            return Task.CompletedTask;
        }

        public Task MarcarPontoB()
        {
            if (!ControlLinhas.CriandoLinha || PosicaoAtual is not { } posicao) return Task.CompletedTask;
            var linha = ControlLinhas.Finalizar(posicao);
            Navegacao.NomeLinhaAtual = linha.Nome;
            Recalcular();
            return Task.CompletedTask;
        }

        public Task CarregarLinhaAbGuardadaSelecionada()
        {
            if (ControlLinhas.LinhaSelecionada is not { } linha) return Task.CompletedTask;
            ControlLinhas.LinhaAtual = linha;
            Navegacao.NomeLinhaAtual = linha.Nome;
            Recalcular();
            return Task.CompletedTask;
        }

        /// <summary>Oculta a linha guardada selecionada, ou volta a mostrá-la se já estava oculta.</summary>
        public Task RemoverMostrarLinhaGuardadaSelecionada()
        {
            if (ControlLinhas.LinhaSelecionada is { } linha) linha.Oculta = !linha.Oculta;
            return Task.CompletedTask;
        }

        public void RealinharCentro()
        {
            if (ControlLinhas.LinhaAtual is not { } linha || PosicaoAtual is not { } posicao) return;
            linha.Deslocamento = linha.DistanciaBase(posicao);
            Recalcular();
        }

        public void IniciarBordadura(int buffer)
        {
            ControlBordadura.Iniciar(PosicaoAtual, buffer);
            Atualizado?.Invoke(this, EventArgs.Empty);
        }

        // Na thread da interface: o dispositivo não acrescenta pontos enquanto a área é calculada.
        public Task<bool> FinalizarBordadura()
        {
            if (ControlBordadura.Finalizar() is not { } area) return Task.FromResult(false);
            Estatisticas.AreaContorno = area / 10000;
            Atualizado?.Invoke(this, EventArgs.Empty);
            return Task.FromResult(true);
        }

        public Task MostrarBordadura() => ExibirBordadura(true);

        public Task OcultarBordadura() => ExibirBordadura(false);

        private Task ExibirBordadura(bool visivel)
        {
            ControlBordadura.IsBordaduraVisible = visivel;
            Atualizado?.Invoke(this, EventArgs.Empty);
            return Task.CompletedTask;
        }

        public Task MarcarBandeira()
        {
            if (PosicaoAtual is { } posicao)
            {
                ControlBandeira.Marcar(posicao);
                ControlBandeira.Acompanhar(posicao, Controlador.Posicao.Rumo);
            }
            Atualizado?.Invoke(this, EventArgs.Empty);
            return Task.CompletedTask;
        }

        public Task ShowHideBandeira()
        {
            ControlBandeira.ExibirImagemBandeira = !ControlBandeira.ExibirImagemBandeira;
            Atualizado?.Invoke(this, EventArgs.Empty);
            return Task.CompletedTask;
        }

        private void Recalcular()
        {
            if (PosicaoAtual is { } posicao) Telemetria.DistanciaLinha = ControlLinhas.LinhaAtual?.Distancia(posicao) ?? 0;
            Atualizado?.Invoke(this, EventArgs.Empty);
        }
        #endregion

        #region Importação de arquivos
        /// <summary>Arquivo guia: uma linha por linha guia, "nome;Reta|Curva|Livre;lat lon;lat lon;...".</summary>
        public async Task<int> ImportarArquivoGuia(string caminho)
        {
            ImportandoLinhas = true;
            try
            {
                var linhas = await Task.Run(() => LerArquivoGuia(caminho)).ConfigureAwait(true);
                foreach (var linha in linhas) ControlLinhas.LinhasGuardadas.Add(linha);
                VoltarMenuPrincipalCommand?.Execute(null);
                return linhas.Count;
            }
            finally
            {
                ImportandoLinhas = false;
            }
        }

        /// <summary>Arquivo de trabalho: amostras no formato do arquivo de telemetria, registradas no controlador como um trecho
        /// de trabalho à parte; a posição, a linha, a bordadura e a bandeira ficam como o dispositivo as deixou.</summary>
        public async Task<int> ImportarArquivoTrabalho(string caminho)
        {
            Navegacao.EmProcessamento = true;
            try
            {
                var amostras = await Task.Run(() => LeitorTelemetria.Ler(caminho)).ConfigureAwait(true);
                var trecho = ++trechosImportados;
                Amostra? anterior = null;
                foreach (var amostra in amostras)
                {
                    var posicao = new PontoGeografico(amostra.Longitude, amostra.Latitude) * Datum.Wgs84.MedidasMundial;
                    anterior = Registrar(anterior, amostra, new Amostra(amostra.DataHora, posicao, amostra.VelocidadeKmH, amostra.Secoes,
                        ControlLinhas.LinhaAtual?.Distancia(posicao) ?? 0, TipoControladorAtivo, trecho));
                }
                AtualizarFiguras();
                Atualizado?.Invoke(this, EventArgs.Empty);
                return amostras.Count;
            }
            finally
            {
                Navegacao.EmProcessamento = false;
            }
        }

        private static List<Linha> LerArquivoGuia(string caminho)
        {
            var linhas = new List<Linha>();
            var numero = 0;
            foreach (var texto in File.ReadLines(caminho))
            {
                numero++;
                if (string.IsNullOrWhiteSpace(texto) || texto.TrimStart().StartsWith('#')) continue;
                var campos = texto.Split(';');
                if (campos.Length < 4 || !Enum.TryParse<TipoLinha>(campos[1].Trim(), out var tipo) || tipo == TipoLinha.Ambos)
                    throw new FormatException($"{Path.GetFileName(caminho)}, linha {numero}: esperado \"nome;Reta|Curva|Livre;lat lon;lat lon\"");
                var pontos = campos.Skip(2).Select(p => LerPonto(p, caminho, numero)).ToList();
                linhas.Add(new Linha(campos[0].Trim(), tipo, pontos));
            }
            return linhas;
        }

        private static PontoMapa LerPonto(string texto, string caminho, int numero)
        {
            var partes = texto.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (partes.Length != 2 || !double.TryParse(partes[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var latitude)
                || !double.TryParse(partes[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var longitude))
                throw new FormatException($"{Path.GetFileName(caminho)}, linha {numero}: ponto inválido \"{texto}\"");
            return new PontoGeografico(longitude, latitude) * Datum.Wgs84.MedidasMundial;
        }
        #endregion

        #region Mapa
        /// <summary>Desenha no mapa o veículo, o caminho percorrido, as linhas, a bordadura, a bandeira e o comando de navegação.</summary>
        public void DesenharNoMapa(IMapa? mapa)
        {
            if (mapa is null) return;
            if (PosicaoAtual is { } posicao) mapa.DefinirVeiculo(posicao, Controlador.Posicao.Rumo);
            mapa.DefinirCamada("percorrido", Amostras.GroupBy(a => a.Trecho)
                .Select(trecho => new ElementoMapa(trecho.Select(a => a.Posicao).ToList(), Colors.Gray, TipoElementoMapa.Linha)).ToList());
            var linhas = new List<ElementoMapa>();
            if (ControlLinhas.LinhaAtual is { } atual) linhas.Add(new ElementoMapa(atual.PontosDeslocados(), Colors.Cyan, TipoElementoMapa.Linha));
            if (ControlLinhas.CriandoLinha) linhas.Add(new ElementoMapa(ControlLinhas.PontosCriacao.ToList(), Colors.Yellow, TipoElementoMapa.Linha));
            mapa.DefinirCamada("linhas", linhas);
            var bordadura = ControlBordadura.CriandoBordadura || ControlBordadura.IsBordaduraVisible
                ? Elementos(new ElementoMapa(ControlBordadura.Pontos.ToList(), Colors.Orange,
                    ControlBordadura.BordaduraCriada ? TipoElementoMapa.Poligono : TipoElementoMapa.Linha))
                : new List<ElementoMapa>();
            mapa.DefinirCamada("bordadura", bordadura);
            mapa.DefinirCamada("bandeira", ControlBandeira is { ExibirImagemBandeira: true, Posicao: { } bandeira }
                ? Elementos(new ElementoMapa(new[] { bandeira }, Colors.Red, TipoElementoMapa.Pontos)) : new List<ElementoMapa>());
            mapa.DefinirCamada("comando", ComandoNavegacao is { } comando
                ? Elementos(new ElementoMapa(new[] { comando * Datum.Wgs84.MedidasMundial }, Colors.Magenta, TipoElementoMapa.Pontos)) : new List<ElementoMapa>());
        }

        private static List<ElementoMapa> Elementos(ElementoMapa elemento) => elemento.Pontos.Count == 0 ? new() : new() { elemento };
        #endregion
    }
}
