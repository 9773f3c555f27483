/*
 * Avalonia application class. It loads its markup and, under a desktop lifetime, builds the
 * service container from the static configuration and sets the window it returns as the main
 * window.
 */
using Avalonia;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Markup.Xaml;
using Solribex.Maquina.Controladores.AplicativoNavegacao.ModeloApresentacao;

namespace Solribex.Maquina.Controladores.AplicativoNavegacao
{
    public partial class App : Application
    {
        /// <summary>A configuração lida dos argumentos pela partida.</summary>
        public static ModeloConfiguracaoAplicativoNavegacao Configuracao { get; set; } = new();

        public override void Initialize() => AvaloniaXamlLoader.Load(this);

        public override void OnFrameworkInitializationCompleted()
        {
            if (ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
                desktop.MainWindow = Composicao.Iniciar(Composicao.Criar(Configuracao));
            base.OnFrameworkInitializationCompleted();
        }
    }
}
