// Stand-in for the navigation-controller module's presentation utilities (Solribex.Maquina.Controladores.ControladorNavegacao):
// the buttons of the right-hand menu and their icon geometries (placeholders).
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Avalonia;
using Avalonia.Media;
using Solribex.Presentation.View;

namespace Solribex.Maquina.Controladores.ControladorNavegacao.ModeloApresentacao.Utils
{
    public sealed class BotaoBarraInfo3D : ModeloObservavel
    {
        private bool isEnabled;

        public BotaoBarraInfo3D(string nomeBotao, Func<Task> funcao, string caminhoIcone, string texto, string margemTexto,
            double tamanhoFonte, string margemIcone, double larguraIcone, double alturaIcone, bool isEnabled = true, bool oculto = false)
        {
            NomeBotao = nomeBotao;
            Comando = new SynchronizedCommand(funcao);
            Icone = string.IsNullOrEmpty(caminhoIcone) ? null : Geometry.Parse(caminhoIcone);
            Texto = texto;
            MargemTexto = string.IsNullOrEmpty(margemTexto) ? default : Thickness.Parse(margemTexto);
            TamanhoFonte = tamanhoFonte;
            MargemIcone = string.IsNullOrEmpty(margemIcone) ? default : Thickness.Parse(margemIcone);
            LarguraIcone = larguraIcone;
            AlturaIcone = alturaIcone;
            this.isEnabled = isEnabled;
            Oculto = oculto;
        }

        public string NomeBotao { get; }
        public ICommand Comando { get; }
        public Geometry? Icone { get; }
        public string Texto { get; }
        public Thickness MargemTexto { get; }
        public double TamanhoFonte { get; }
        public Thickness MargemIcone { get; }
        public double LarguraIcone { get; }
        public double AlturaIcone { get; }
        public bool Oculto { get; }

        public bool IsEnabled
        {
            get => isEnabled;
            set => Definir(ref isEnabled, value);
        }
    }

    /// <summary>Geometrias dos ícones do menu direito (marcadores simples no lugar da arte do fabricante).</summary>
    public static class ButtonIconPaths
    {
        public const string CurvaAb = "M0,20 C8,0 16,40 24,20";
        public const string RetaAb = "M0,24 L24,0 L25,1 L1,25 Z";
        public const string CurvaLivre = "M0,20 C6,0 12,30 18,10 S24,20 24,20";
        public const string GerenciarLinhas = "M0,0 H24 V4 H0 Z M0,10 H24 V14 H0 Z M0,20 H24 V24 H0 Z";
        public const string VoltarIcon = "M12,0 L0,12 L12,24 L12,16 L24,16 L24,8 L12,8 Z";
        public const string PlayIcon = "M0,0 L20,12 L0,24 Z";
        public const string StopIcon = "M0,0 H24 V24 H0 Z";
        public const string PauseIcon = "M0,0 H8 V24 H0 Z M14,0 H22 V24 H14 Z";
        public const string BordaduraMenu = "M0,0 H24 V24 H0 Z M4,4 V20 H20 V4 Z";
        public const string OcultarIcon = "M0,12 C6,2 18,2 24,12 C18,22 6,22 0,12 Z M2,22 L22,2 L23,3 L3,23 Z";
        public const string MostrarIcon = "M0,12 C6,2 18,2 24,12 C18,22 6,22 0,12 Z M12,7 A5,5 0 1 1 12,17 A5,5 0 1 1 12,7 Z";
        public const string BandeiraMenu = "M0,0 H3 V24 H0 Z M3,0 H22 L16,6 L22,12 H3 Z";
        public const string CriarBandeira = "M0,0 H3 V24 H0 Z M3,0 H22 L16,6 L22,12 H3 Z M16,16 H24 V18 H16 Z M19,13 H21 V21 H19 Z";
    }
}
