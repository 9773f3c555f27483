// Plain stand-in for the maker's 3D map renderer (Solribex.Apresentacao.Mapa3DLight.Avalonia): it draws the map
// flat, from above (perspective is only a vertical squash), with the camera the presentation models drive.
using System;
using System.Collections.Generic;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Threading;
using Solribex.Mapa.Mensagens.Mapas.Dados;

namespace Solribex.Apresentacao.Mapa3DLight.Avalonia
{
    public class Mapa3DLightComponent : Control, IMapa
    {
        private const double ZoomInicial = 0.5;
        private const double ZoomMinimo = 0.01;
        private const double ZoomMaximo = 100;
        private const double FatorZoom = 1.5;
        private const double FatorPerspectiva = 0.6;
        private const double EspacamentoGrade = 10;

        private static readonly IBrush Fundo = new ImmutableSolidColorBrush(Color.Parse("#FF1B2A1B"));
        private static readonly IPen CanetaGrade = new ImmutablePen(new ImmutableSolidColorBrush(Color.FromArgb(0x30, 0xFF, 0xFF, 0xFF)), 1);
        private static readonly IBrush CorVeiculo = new ImmutableSolidColorBrush(Colors.Orange);
        private static readonly IPen CanetaVeiculo = new ImmutablePen(new ImmutableSolidColorBrush(Colors.Black), 1);

        public static readonly StyledProperty<IMapa?> IMapaProperty =
            AvaloniaProperty.Register<Mapa3DLightComponent, IMapa?>(nameof(IMapa));

        private readonly object _trava = new();
        private double _zoom = ZoomInicial;
        private bool _perspectiva;
        private bool _modoNavegacao;
        private PontoMapa _centro = new(0, 0);
        private PontoMapa? _posicaoVeiculo;
        private double _rumoVeiculo;
        private IReadOnlyDictionary<string, IReadOnlyList<ElementoMapa>> _camadas =
            new Dictionary<string, IReadOnlyList<ElementoMapa>>();

        public Mapa3DLightComponent()
        {
            ClipToBounds = true;
            SetCurrentValue(IMapaProperty, this);
        }

        /// <summary>Este mapa, para ser levado ao modelo com <c>IMapa="{Binding Mapa, Mode=OneWayToSource}"</c>.</summary>
        public IMapa? IMapa
        {
            get => GetValue(IMapaProperty);
            set => SetValue(IMapaProperty, value);
        }

        /// <summary>Enquanto falso, <see cref="RetornarPontoDaSuperficieDoMapa"/> não responde.</summary>
        public bool HabilitarRealimentacao { get; set; }

        public void AumentarZoom() => Alterar(() => _zoom = Math.Clamp(_zoom / FatorZoom, ZoomMinimo, ZoomMaximo));

        public void DiminuirZoom() => Alterar(() => _zoom = Math.Clamp(_zoom * FatorZoom, ZoomMinimo, ZoomMaximo));

        public void AlternarPerspectiva() => Alterar(() => _perspectiva = !_perspectiva);

        public void DefinirModoNavegacao(bool ativo) => Alterar(() =>
        {
            _modoNavegacao = ativo;
            if (ativo && _posicaoVeiculo is not null)
                _centro = _posicaoVeiculo;
        });

        public void Centralizar(PontoMapa ponto) => Alterar(() => _centro = ponto);

        public void DefinirVeiculo(PontoMapa posicao, double rumo) => Alterar(() =>
        {
            // Sem câmera definida, a primeira posição do veículo a centraliza.
            if (_modoNavegacao || _posicaoVeiculo is null && _centro == new PontoMapa(0, 0))
                _centro = posicao;
            _posicaoVeiculo = posicao;
            _rumoVeiculo = rumo;
        });

        public void DefinirCamada(string nome, IReadOnlyList<ElementoMapa> elementos) => Alterar(() =>
            _camadas = new Dictionary<string, IReadOnlyList<ElementoMapa>>(_camadas) { [nome] = elementos.ToArray() });

        /// <summary>Volta ao zoom inicial e centraliza no veículo, se já conhecido.</summary>
        public void RecarregarCamera() => Alterar(() =>
        {
            _zoom = ZoomInicial;
            if (_posicaoVeiculo is not null)
                _centro = _posicaoVeiculo;
        });

        /// <summary>
        /// O ponto da superfície sob o ponto (x, y) do controle, em pixels; width e height valem quando o controle
        /// ainda não tem tamanho.
        /// </summary>
        public Realimentacao<PontoMapa> RetornarPontoDaSuperficieDoMapa(double x, double y, double width, double height)
        {
            if (!HabilitarRealimentacao)
                return new Realimentacao<PontoMapa>(false, null);

            var camera = ObterCamera(width, height);
            return new Realimentacao<PontoMapa>(true, camera.ParaMundo(new Point(x, y)));
        }

        protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e)
        {
            base.OnAttachedToVisualTree(e);
            VisualizacaoMapa3DLight.Registrar(this);
        }

        protected override void OnDetachedFromVisualTree(VisualTreeAttachmentEventArgs e)
        {
            VisualizacaoMapa3DLight.Remover(this);
            base.OnDetachedFromVisualTree(e);
        }

        public override void Render(DrawingContext context)
        {
            var tamanho = Bounds.Size;
            context.FillRectangle(Fundo, new Rect(tamanho));
            if (tamanho.Width <= 0 || tamanho.Height <= 0)
                return;

            var camera = ObterCamera(tamanho.Width, tamanho.Height);
            IReadOnlyDictionary<string, IReadOnlyList<ElementoMapa>> camadas;
            PontoMapa? veiculo;
            double rumo;
            lock (_trava)
            {
                camadas = _camadas;
                veiculo = _posicaoVeiculo;
                rumo = _rumoVeiculo;
            }

            DesenharGrade(context, camera, tamanho);

            foreach (var elemento in camadas.Values.SelectMany(e => e))
                DesenharElemento(context, camera, elemento);

            if (veiculo is not null)
                DesenharVeiculo(context, camera, veiculo, rumo);
        }

        private void Alterar(Action alteracao)
        {
            lock (_trava)
                alteracao();

            if (Dispatcher.UIThread.CheckAccess())
                InvalidateVisual();
            else
                Dispatcher.UIThread.Post(InvalidateVisual);
        }

        private Camera ObterCamera(double width, double height)
        {
            var largura = Bounds.Width > 0 ? Bounds.Width : width;
            var altura = Bounds.Height > 0 ? Bounds.Height : height;
            lock (_trava)
            {
                // No modo navegação a vista gira para o rumo do veículo ficar para cima.
                var rotacao = _modoNavegacao && _posicaoVeiculo is not null ? _rumoVeiculo * Math.PI / 180 : 0;
                return new Camera(_centro, _zoom, rotacao, _perspectiva ? FatorPerspectiva : 1, largura, altura);
            }
        }

        private static void DesenharGrade(DrawingContext context, Camera camera, Size tamanho)
        {
            // Grade de 10 m; multiplicada por 10 enquanto as linhas ficariam a menos de 8 px.
            var passo = EspacamentoGrade;
            while (passo / camera.Zoom < 8)
                passo *= 10;

            var cantos = new[]
            {
                camera.ParaMundo(new Point(0, 0)), camera.ParaMundo(new Point(tamanho.Width, 0)),
                camera.ParaMundo(new Point(0, tamanho.Height)), camera.ParaMundo(new Point(tamanho.Width, tamanho.Height))
            };
            var minX = Math.Floor(cantos.Min(c => c.X) / passo) * passo;
            var maxX = cantos.Max(c => c.X);
            var minY = Math.Floor(cantos.Min(c => c.Y) / passo) * passo;
            var maxY = cantos.Max(c => c.Y);

            for (var x = minX; x <= maxX; x += passo)
                context.DrawLine(CanetaGrade, camera.ParaTela(new PontoMapa(x, minY)), camera.ParaTela(new PontoMapa(x, maxY)));
            for (var y = minY; y <= maxY; y += passo)
                context.DrawLine(CanetaGrade, camera.ParaTela(new PontoMapa(minX, y)), camera.ParaTela(new PontoMapa(maxX, y)));
        }

        private static void DesenharElemento(DrawingContext context, Camera camera, ElementoMapa elemento)
        {
            if (elemento.Pontos.Count == 0)
                return;

            var pincel = new ImmutableSolidColorBrush(elemento.Cor);
            var caneta = new ImmutablePen(pincel, 2);
            var pontos = elemento.Pontos.Select(camera.ParaTela).ToList();

            switch (elemento.Tipo)
            {
                case TipoElementoMapa.Pontos:
                    foreach (var ponto in pontos)
                        context.DrawEllipse(pincel, null, ponto, 4, 4);
                    break;

                case TipoElementoMapa.Linha:
                    context.DrawGeometry(null, caneta, new PolylineGeometry(pontos, false));
                    break;

                case TipoElementoMapa.Poligono:
                    var preenchimento = new ImmutableSolidColorBrush(Color.FromArgb(0x50, elemento.Cor.R, elemento.Cor.G, elemento.Cor.B));
                    context.DrawGeometry(preenchimento, caneta, new PolylineGeometry(pontos, true));
                    break;
            }
        }

        private static void DesenharVeiculo(DrawingContext context, Camera camera, PontoMapa posicao, double rumo)
        {
            var centro = camera.ParaTela(posicao);
            var radianos = rumo * Math.PI / 180;
            var adiante = camera.ParaTela(new PontoMapa(
                posicao.X + Math.Sin(radianos) * camera.Zoom * 10,
                posicao.Y + Math.Cos(radianos) * camera.Zoom * 10));

            var direcao = new Vector(adiante.X - centro.X, adiante.Y - centro.Y);
            var comprimento = Math.Sqrt(direcao.X * direcao.X + direcao.Y * direcao.Y);
            direcao = comprimento > 0 ? direcao / comprimento : new Vector(0, -1);
            var normal = new Vector(-direcao.Y, direcao.X);

            var triangulo = new PolylineGeometry(new[]
            {
                centro + direcao * 14,
                centro - direcao * 8 + normal * 8,
                centro - direcao * 8 - normal * 8
            }, true);
            context.DrawGeometry(CorVeiculo, CanetaVeiculo, triangulo);
        }

        /// <summary>Mundo (metros, Y para norte) ↔ tela (pixels, Y para baixo).</summary>
        private readonly record struct Camera(PontoMapa Centro, double Zoom, double Rotacao, double FatorVertical, double Largura, double Altura)
        {
            public Point ParaTela(PontoMapa ponto)
            {
                var dx = ponto.X - Centro.X;
                var dy = ponto.Y - Centro.Y;
                var (sen, cos) = Math.SinCos(Rotacao);
                var rx = dx * cos - dy * sen;
                var ry = dx * sen + dy * cos;
                return new Point(Largura / 2 + rx / Zoom, Altura / 2 - ry / Zoom * FatorVertical);
            }

            public PontoMapa ParaMundo(Point ponto)
            {
                var rx = (ponto.X - Largura / 2) * Zoom;
                var ry = -(ponto.Y - Altura / 2) * Zoom / FatorVertical;
                var (sen, cos) = Math.SinCos(Rotacao);
                return new PontoMapa(Centro.X + rx * cos + ry * sen, Centro.Y - rx * sen + ry * cos);
            }
        }
    }
}
