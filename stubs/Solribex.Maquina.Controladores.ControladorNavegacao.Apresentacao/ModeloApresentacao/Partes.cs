// Stand-in for the navigation-controller module's presentation model (Solribex.Maquina.Controladores.ControladorNavegacao):
// the parts of the vehicle's controller model and the records of its work.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Solribex.Mapa.Mensagens.Mapas.Dados;
using Solribex.Maquina.Cadastro.ServicoAplicacao.DominioControlador.ModuloNavegacao.TiposControlador;
using Solribex.Presentation.View;

namespace Solribex.Maquina.Controladores.ControladorNavegacao.ModeloApresentacao.Controladores
{
    public enum TipoLinha { Ambos, Reta, Curva, Livre }

    public enum UnidadeVelocidade { KmH, Mph }

    public enum PrioridadeAlarme { Baixa, Media, Alta }

    public readonly record struct Distancia(double Metros);

    public sealed record Alarme(DateTime DataHora, int Codigo, string Nome, PrioridadeAlarme Prioridade, IdentidadeTipoControladorNavegacao Tipo);

    /// <summary>Uma amostra de trabalho registrada: posição, velocidade (km/h), seções aplicando e distância à linha; o trecho é 0
    /// para as amostras do dispositivo e um número próprio para cada arquivo de trabalho importado.</summary>
    public sealed record Amostra(DateTime DataHora, PontoMapa Posicao, double VelocidadeKmH, IReadOnlyList<bool> Secoes,
        double DistanciaLinha, IdentidadeTipoControladorNavegacao Tipo, int Trecho);

    /// <summary>Figuras de trabalho somadas de amostra em amostra.</summary>
    public sealed class FigurasTrabalho
    {
        private const double VelocidadeParadoKmH = 0.5;

        public double AreaM2 { get; private set; }
        public double DistanciaM { get; private set; }
        public double TempoTrabalhado { get; private set; }
        public double TempoParado { get; private set; }
        public double TempoManobra { get; private set; }

        public static FigurasTrabalho Calcular(IEnumerable<Amostra> amostras, double larguraSecao)
        {
            var figuras = new FigurasTrabalho();
            foreach (var trecho in amostras.GroupBy(a => a.Trecho))
                foreach (var (anterior, amostra) in trecho.Zip(trecho.Skip(1)))
                    figuras.Somar(anterior, amostra, larguraSecao);
            return figuras;
        }

        public void Somar(Amostra anterior, Amostra atual, double larguraSecao)
        {
            var segundos = Math.Max(0, (atual.DataHora - anterior.DataHora).TotalSeconds);
            var distancia = anterior.Posicao.DistanciaAte(atual.Posicao);
            var secoesLigadas = anterior.Secoes.Count(ligada => ligada);
            DistanciaM += distancia;
            AreaM2 += distancia * secoesLigadas * larguraSecao;
            if (atual.VelocidadeKmH < VelocidadeParadoKmH) TempoParado += segundos;
            else if (secoesLigadas > 0) TempoTrabalhado += segundos;
            else TempoManobra += segundos;
        }
    }

    public sealed class Secao : ModeloObservavel
    {
        private bool ligada;

        public Secao(bool ligada) => this.ligada = ligada;

        public bool Ligada
        {
            get => ligada;
            set => Definir(ref ligada, value);
        }
    }

    /// <summary>Linha guia: pontos em metros do mapa e deslocamento lateral (realinhamento) em metros, positivo à direita.</summary>
    public sealed class Linha : ModeloObservavel
    {
        private bool oculta;
        private double deslocamento;

        public Linha(string nome, TipoLinha tipo, IReadOnlyList<PontoMapa> pontos)
        {
            Nome = nome;
            Tipo = tipo;
            Pontos = pontos;
        }

        public string Nome { get; }
        public TipoLinha Tipo { get; }
        public IReadOnlyList<PontoMapa> Pontos { get; }

        public bool Oculta
        {
            get => oculta;
            set => Definir(ref oculta, value);
        }

        public double Deslocamento
        {
            get => deslocamento;
            set => Definir(ref deslocamento, value);
        }

        /// <summary>Distância do ponto à linha sem deslocamento, positiva à direita do sentido A→B.</summary>
        public double DistanciaBase(PontoMapa ponto)
        {
            if (Pontos.Count < 2) return 0;
            double melhor = double.MaxValue, assinada = 0;
            for (var i = 0; i + 1 < Pontos.Count; i++)
            {
                PontoMapa a = Pontos[i], b = Pontos[i + 1];
                double dx = b.X - a.X, dy = b.Y - a.Y, comprimento2 = dx * dx + dy * dy;
                if (comprimento2 == 0) continue;
                var t = ((ponto.X - a.X) * dx + (ponto.Y - a.Y) * dy) / comprimento2;
                var prolonga = Tipo == TipoLinha.Reta || (i == 0 && t < 0) || (i + 2 == Pontos.Count && t > 1);
                if (!prolonga) t = Math.Clamp(t, 0, 1);
                var distancia = Math.Sqrt(Math.Pow(ponto.X - (a.X + t * dx), 2) + Math.Pow(ponto.Y - (a.Y + t * dy), 2));
                if (distancia >= melhor) continue;
                melhor = distancia;
                assinada = (dx * (ponto.Y - a.Y) - dy * (ponto.X - a.X)) < 0 ? distancia : -distancia;
            }
            return assinada;
        }

        public double Distancia(PontoMapa ponto) => DistanciaBase(ponto) - Deslocamento;

        /// <summary>Os pontos da linha deslocados lateralmente pelo realinhamento.</summary>
        public IReadOnlyList<PontoMapa> PontosDeslocados()
        {
            if (Deslocamento == 0 || Pontos.Count < 2) return Pontos;
            return Pontos.Select((p, i) =>
            {
                PontoMapa a = Pontos[Math.Max(0, i - 1)], b = Pontos[Math.Min(Pontos.Count - 1, i + 1)];
                double dx = b.X - a.X, dy = b.Y - a.Y, comprimento = Math.Sqrt(dx * dx + dy * dy);
                return comprimento == 0 ? p : new PontoMapa(p.X + dy / comprimento * Deslocamento, p.Y - dx / comprimento * Deslocamento);
            }).ToList();
        }
    }

    public sealed class Telemetria : ModeloObservavel
    {
        private double velocidade, distanciaLinha;

        /// <summary>Metros por segundo.</summary>
        public double Velocidade { get => velocidade; set => Definir(ref velocidade, value); }

        /// <summary>Metros da linha atual, positivo à direita.</summary>
        public double DistanciaLinha { get => distanciaLinha; set => Definir(ref distanciaLinha, value); }
    }

    public sealed class Estatisticas : ModeloObservavel
    {
        private double areaTrabalhada, distanciaPercorrida, tempoTrabalhado, areaContorno;

        /// <summary>Hectares.</summary>
        public double AreaTrabalhada { get => areaTrabalhada; set => Definir(ref areaTrabalhada, value); }

        /// <summary>Quilômetros.</summary>
        public double DistanciaPercorrida { get => distanciaPercorrida; set => Definir(ref distanciaPercorrida, value); }

        /// <summary>Segundos.</summary>
        public double TempoTrabalhado { get => tempoTrabalhado; set => Definir(ref tempoTrabalhado, value); }

        /// <summary>Hectares dentro da bordadura.</summary>
        public double AreaContorno { get => areaContorno; set => Definir(ref areaContorno, value); }
    }

    public sealed class Tempos : ModeloObservavel
    {
        private double tempoTrabalhado, tempoParado, tempoManobra;

        public double TempoTrabalhado { get => tempoTrabalhado; set => Definir(ref tempoTrabalhado, value); }
        public double TempoParado { get => tempoParado; set => Definir(ref tempoParado, value); }
        public double TempoManobra { get => tempoManobra; set => Definir(ref tempoManobra, value); }
    }

    public sealed class Navegacao : ModeloObservavel
    {
        private string nomeLinhaAtual = "-";
        private bool emProcessamento;

        public string NomeLinhaAtual { get => nomeLinhaAtual; set => Definir(ref nomeLinhaAtual, value); }
        public bool EmProcessamento { get => emProcessamento; set => Definir(ref emProcessamento, value); }
    }

    public sealed class Posicao : ModeloObservavel
    {
        private PontoMapa? ponto;
        private double rumo;

        public PontoMapa? Ponto { get => ponto; set => Definir(ref ponto, value); }

        /// <summary>Graus, 0 = norte, sentido horário.</summary>
        public double Rumo { get => rumo; set => Definir(ref rumo, value); }
    }

    public sealed class Controlador : ModeloObservavel
    {
        private bool secoesAutomaticas, engatado;

        public ObservableCollection<Secao> Secoes { get; } = new();
        public Posicao Posicao { get; } = new();
        public bool SecoesAutomaticas { get => secoesAutomaticas; set => Definir(ref secoesAutomaticas, value); }
        public bool Engatado { get => engatado; set => Definir(ref engatado, value); }
    }

    public sealed class Configuracao
    {
        /// <summary>Metros por led aceso da barra de luz.</summary>
        public double DistanciaEntrePontosBarraDeLuz { get; set; } = 0.1;

        /// <summary>Na unidade de velocidade do veículo.</summary>
        public double VelocidadeMaxima { get; set; } = 30;

        /// <summary>Metros de largura de cada seção.</summary>
        public double LarguraSecao { get; set; } = 3;
    }

    public sealed class Parametros
    {
        /// <summary>Centímetros por toque de realinhamento.</summary>
        public double DistanciaRealinhamentoLateral { get; set; } = 10;
    }

    public sealed class ControlLinhas : ModeloObservavel
    {
        private readonly List<PontoMapa> pontosCriacao = new();
        private Linha? linhaAtual, linhaSelecionada;
        private bool criandoLinha, linhaCurvaPausada;
        private double distanciaCriacaoAb;

        public ObservableCollection<Linha> LinhasGuardadas { get; } = new();
        public TipoLinha MenuTipoLinhaSelecionado { get; set; } = TipoLinha.Ambos;
        public TipoLinha TipoEmCriacao { get; private set; }
        public IReadOnlyList<PontoMapa> PontosCriacao => pontosCriacao;

        public Linha? LinhaAtual
        {
            get => linhaAtual;
            set { if (Definir(ref linhaAtual, value)) Notificar(nameof(LinhaAbCriada)); }
        }

        public Linha? LinhaSelecionada { get => linhaSelecionada; set => Definir(ref linhaSelecionada, value); }
        public bool LinhaAbCriada => LinhaAtual is not null;
        public bool CriandoLinha { get => criandoLinha; private set => Definir(ref criandoLinha, value); }
        public bool LinhaCurvaPausada { get => linhaCurvaPausada; set => Definir(ref linhaCurvaPausada, value); }

        /// <summary>Metros entre o ponto A e a posição atual, enquanto se cria uma linha.</summary>
        public double DistanciaCriacaoAb { get => distanciaCriacaoAb; private set => Definir(ref distanciaCriacaoAb, value); }

        public Task CancelarCriacaoLinhas()
        {
            pontosCriacao.Clear();
            CriandoLinha = false;
            LinhaCurvaPausada = false;
            DistanciaCriacaoAb = 0;
            return Task.CompletedTask;
        }

        internal void IniciarCriacao(PontoMapa pontoA)
        {
            pontosCriacao.Clear();
            pontosCriacao.Add(pontoA);
            TipoEmCriacao = MenuTipoLinhaSelecionado == TipoLinha.Ambos ? TipoLinha.Reta : MenuTipoLinhaSelecionado;
            LinhaCurvaPausada = false;
            DistanciaCriacaoAb = 0;
            CriandoLinha = true;
        }

        internal void Acompanhar(PontoMapa posicao)
        {
            if (!CriandoLinha) return;
            if (TipoEmCriacao != TipoLinha.Reta && !LinhaCurvaPausada && posicao != pontosCriacao[^1]) pontosCriacao.Add(posicao);
            DistanciaCriacaoAb = pontosCriacao[0].DistanciaAte(posicao);
        }

        internal Linha Finalizar(PontoMapa pontoB)
        {
            var pontos = TipoEmCriacao == TipoLinha.Reta ? new List<PontoMapa> { pontosCriacao[0] } : new List<PontoMapa>(pontosCriacao);
            if (pontos[^1] != pontoB) pontos.Add(pontoB);
            var prefixo = TipoEmCriacao switch { TipoLinha.Reta => "AB", TipoLinha.Curva => "Curva AB", _ => StringsNavegacao.Livre };
            var linha = new Linha($"{prefixo} {LinhasGuardadas.Count(l => l.Tipo == TipoEmCriacao) + 1}", TipoEmCriacao, pontos);
            LinhasGuardadas.Add(linha);
            CancelarCriacaoLinhas();
            LinhaAtual = linha;
            return linha;
        }
    }

    public sealed class ControlBordadura : ModeloObservavel
    {
        private readonly List<PontoMapa> pontos = new();
        private bool criandoBordadura, bordaduraPausada, bordaduraCriada, isBordaduraVisible = true;

        public IReadOnlyList<PontoMapa> Pontos => pontos;

        /// <summary>Metros somados para fora do caminho percorrido.</summary>
        public int Buffer { get; private set; }

        public bool CriandoBordadura { get => criandoBordadura; private set => Definir(ref criandoBordadura, value); }
        public bool BordaduraPausada { get => bordaduraPausada; set => Definir(ref bordaduraPausada, value); }
        public bool BordaduraCriada { get => bordaduraCriada; private set => Definir(ref bordaduraCriada, value); }
        public bool IsBordaduraVisible { get => isBordaduraVisible; set => Definir(ref isBordaduraVisible, value); }

        public Task CancelarBordadura()
        {
            if (CriandoBordadura) pontos.Clear();
            CriandoBordadura = false;
            BordaduraPausada = false;
            return Task.CompletedTask;
        }

        internal void Iniciar(PontoMapa? posicao, int buffer)
        {
            pontos.Clear();
            if (posicao is not null) pontos.Add(posicao);
            Buffer = buffer;
            BordaduraPausada = false;
            BordaduraCriada = false;
            CriandoBordadura = true;
        }

        internal void Acompanhar(PontoMapa posicao)
        {
            if (CriandoBordadura && !BordaduraPausada && (pontos.Count == 0 || pontos[^1] != posicao)) pontos.Add(posicao);
        }

        /// <summary>Fecha o polígono; devolve a área em m² (polígono aumentado pelo buffer), ou null com menos de 3 pontos.</summary>
        internal double? Finalizar()
        {
            if (!CriandoBordadura || pontos.Count < 3) return null;
            double area = 0, perimetro = 0;
            for (var i = 0; i < pontos.Count; i++)
            {
                PontoMapa a = pontos[i], b = pontos[(i + 1) % pontos.Count];
                area += a.X * b.Y - b.X * a.Y;
                perimetro += a.DistanciaAte(b);
            }
            CriandoBordadura = false;
            BordaduraPausada = false;
            BordaduraCriada = true;
            IsBordaduraVisible = true;
            return Math.Abs(area) / 2 + perimetro * Buffer + Math.PI * Buffer * Buffer;
        }
    }

    public sealed class ControlBandeira : ModeloObservavel
    {
        private bool bandeiraCriada, exibirImagemBandeira;
        private double distanciaBandeira, direcaoBandeira;

        public PontoMapa? Posicao { get; private set; }
        public bool BandeiraCriada { get => bandeiraCriada; private set => Definir(ref bandeiraCriada, value); }
        public bool ExibirImagemBandeira { get => exibirImagemBandeira; set => Definir(ref exibirImagemBandeira, value); }

        /// <summary>Metros do veículo à bandeira.</summary>
        public double DistanciaBandeira { get => distanciaBandeira; private set => Definir(ref distanciaBandeira, value); }

        /// <summary>Graus da bandeira em relação à frente do veículo (sentido horário).</summary>
        public double DirecaoBandeira { get => direcaoBandeira; private set => Definir(ref direcaoBandeira, value); }

        internal void Marcar(PontoMapa posicao)
        {
            Posicao = posicao;
            BandeiraCriada = true;
            ExibirImagemBandeira = true;
        }

        internal void Acompanhar(PontoMapa veiculo, double rumo)
        {
            if (Posicao is null) return;
            DistanciaBandeira = veiculo.DistanciaAte(Posicao);
            var azimute = Math.Atan2(Posicao.X - veiculo.X, Posicao.Y - veiculo.Y) * 180 / Math.PI;
            DirecaoBandeira = ((azimute - rumo) % 360 + 540) % 360 - 180;
        }
    }

    public sealed class ControlRealinhar
    {
        private readonly ControlLinhas linhas;
        private readonly Action aoRealinhar;

        internal ControlRealinhar(ControlLinhas linhas, Action aoRealinhar)
        {
            this.linhas = linhas;
            this.aoRealinhar = aoRealinhar;
        }

        public void RealinharEsquerda(Distancia distancia) => Deslocar(-distancia.Metros);

        public void RealinharDireita(Distancia distancia) => Deslocar(distancia.Metros);

        public void RealinharZero()
        {
            if (linhas.LinhaAtual is null) return;
            linhas.LinhaAtual.Deslocamento = 0;
            aoRealinhar();
        }

        internal void Deslocar(double metros)
        {
            if (linhas.LinhaAtual is null) return;
            linhas.LinhaAtual.Deslocamento += metros;
            aoRealinhar();
        }
    }
}
