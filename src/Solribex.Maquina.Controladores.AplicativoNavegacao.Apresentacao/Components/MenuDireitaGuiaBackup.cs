/*
 * Runs a right-side button menu and a realign panel for a vehicle controller model, as a templated
 * Avalonia control. The constructor builds a fixed catalogue of BotaoBarraInfo3D entries once and
 * indexes it by name. Each menu function then clears or edits the bound BotoesShownMenuDireita
 * collection, taking entries from that catalogue, and sets the grid's column and row counts.
 * Button actions call into ModeloControladorVeiculo for lines, bordadura, bandeira and realigning,
 * and open DialogHost popups whose hosts are captured on first open so later actions can reopen or
 * close them. A DispatcherTimer hides the realign panel after a quiet interval. Most actions
 * dereference the model, so it must be set before they run.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Avalonia;
using Avalonia.Controls.Primitives;
using Avalonia.Interactivity;
using Avalonia.Threading;
using Solribex.Apresentacao.Avalonia.PopUp.DialogHostComp;
using Solribex.Apresentacao.Avalonia.PopUp.DialogHostComp.Models;
using Solribex.Maquina.Controladores.ControladorNavegacao.ModeloApresentacao;
using Solribex.Maquina.Controladores.ControladorNavegacao.ModeloApresentacao.Controladores;
using Solribex.Maquina.Controladores.ControladorNavegacao.ModeloApresentacao.Utils;
using Solribex.Presentation.View;

namespace Solribex.Maquina.Controladores.AplicativoNavegacao.Apresentacao.Components
{
    /// <summary>
    /// The template binds to the styled properties below. The private setters mean only this class
    /// changes the menu layout, the visible buttons and the commands.
    /// </summary>
    public class MenuDireitaGuiaBackup : TemplatedControl
    {
        public static readonly StyledProperty<bool> MenuDireitaVisibleProperty = AvaloniaProperty.Register<MenuDireitaGuiaBackup, bool>(nameof(MenuDireitaVisible));
        public static readonly StyledProperty<bool> MenuRealinharVisibleProperty = AvaloniaProperty.Register<MenuDireitaGuiaBackup, bool>(nameof(MenuRealinharVisible));
        public static readonly StyledProperty<bool> BorderTravarVisibleProperty = AvaloniaProperty.Register<MenuDireitaGuiaBackup, bool>(nameof(BorderTravarVisible));
        public static readonly StyledProperty<bool> ShowDistanceToLineProperty = AvaloniaProperty.Register<MenuDireitaGuiaBackup, bool>(nameof(ShowDistanceToLine));
        public static readonly StyledProperty<bool> ExibirLinhasOcultasProperty = AvaloniaProperty.Register<MenuDireitaGuiaBackup, bool>(nameof(ExibirLinhasOcultas));
        /// <summary>
        /// Defaults of 2 columns and 3 rows match the layout that FuncaoVoltarMenuPrincipal sets
        /// for the six-button main menu.
        /// </summary>
        public static readonly StyledProperty<int> ColunasMenuDireitoProperty = AvaloniaProperty.Register<MenuDireitaGuiaBackup, int>(nameof(ColunasMenuDireito), 2);
        public static readonly StyledProperty<int> RowsMenuDireitoProperty = AvaloniaProperty.Register<MenuDireitaGuiaBackup, int>(nameof(RowsMenuDireito), 3);
        /// <summary>
        /// Index of the buffer chosen in the bordadura buffer popup. FuncaoCriarBordadura resets it
        /// to 0 and FuncaoComandoIniciarBordadura passes it to IniciarBordadura.
        /// </summary>
        public static readonly StyledProperty<int> BufferSelecionadoProperty = AvaloniaProperty.Register<MenuDireitaGuiaBackup, int>(nameof(BufferSelecionado), 0);
        /// <summary>
        /// The registered default is one collection object created in the static initializer. The
        /// constructor replaces it per instance, so controls do not share and clear each other's
        /// button list.
        /// </summary>
        public static readonly StyledProperty<ObservableCollection<BotaoBarraInfo3D>> BotoesShownMenuDireitaProperty = AvaloniaProperty.Register<MenuDireitaGuiaBackup, ObservableCollection<BotaoBarraInfo3D>>(nameof(BotoesShownMenuDireita), new ObservableCollection<BotaoBarraInfo3D>());
        public static readonly StyledProperty<ICommand> ComandoAbrirMenuDireitoProperty = AvaloniaProperty.Register<MenuDireitaGuiaBackup, ICommand>(nameof(ComandoAbrirMenuDireito));
        public static readonly StyledProperty<ICommand> ComandoAbrirRealinharProperty = AvaloniaProperty.Register<MenuDireitaGuiaBackup, ICommand>(nameof(ComandoAbrirRealinhar));
        public static readonly StyledProperty<ICommand> ComandoFecharRealinharProperty = AvaloniaProperty.Register<MenuDireitaGuiaBackup, ICommand>(nameof(ComandoFecharRealinhar));
        public static readonly StyledProperty<ICommand> ComandoRealinharEsquerdaProperty = AvaloniaProperty.Register<MenuDireitaGuiaBackup, ICommand>(nameof(ComandoRealinharEsquerda));
        public static readonly StyledProperty<ICommand> ComandoRealinharCentroProperty = AvaloniaProperty.Register<MenuDireitaGuiaBackup, ICommand>(nameof(ComandoRealinharCentro));
        public static readonly StyledProperty<ICommand> ComandoRealinharDireitaProperty = AvaloniaProperty.Register<MenuDireitaGuiaBackup, ICommand>(nameof(ComandoRealinharDireita));
        public static readonly StyledProperty<ICommand> ComandoRealinharZeroProperty = AvaloniaProperty.Register<MenuDireitaGuiaBackup, ICommand>(nameof(ComandoRealinharZero));
        /// <summary>
        /// Defaults to true, so the realign button accepts input until a binding or caller sets
        /// otherwise.
        /// </summary>
        public static readonly StyledProperty<bool> BotaoRealinharHitTestVisibleProperty = AvaloniaProperty.Register<MenuDireitaGuiaBackup, bool>(nameof(BotaoRealinharHitTestVisible), true);
        public static readonly StyledProperty<bool> MenuDireitaEnabledProperty = AvaloniaProperty.Register<MenuDireitaGuiaBackup, bool>(nameof(MenuDireitaEnabled), true);
        /// <summary>
        /// Bubbling event raised each time the realign panel is opened, so ancestors can react
        /// without holding a reference to this control.
        /// </summary>
        public static readonly RoutedEvent<RoutedEventArgs> RealinharShownEvent = RoutedEvent.Register<MenuDireitaGuiaBackup, RoutedEventArgs>(nameof(RealinharShown), RoutingStrategies.Bubble);
        /// <summary>
        /// Changes to this property run the class handler in the static constructor, which wires
        /// the model's VoltarMenuPrincipalCommand back to this control.
        /// </summary>
        public static readonly StyledProperty<ModeloControladorVeiculoGenerico> ModeloControladorVeiculoProperty = AvaloniaProperty.Register<MenuDireitaGuiaBackup, ModeloControladorVeiculoGenerico>(nameof(ModeloControladorVeiculo));      

        /// <summary>
        /// Master catalogue of every button entry, filled only in the constructor. Menus show
        /// references to these same objects, so changing IsEnabled on an entry here also changes it
        /// wherever it is displayed.
        /// </summary>
        private readonly ObservableCollection<BotaoBarraInfo3D> botoesMenuDireita = new ObservableCollection<BotaoBarraInfo3D>();
        /// <summary>
        /// Maps each entry's NomeBotao to its position in the catalogue. Lookups with a name that
        /// was never added throw KeyNotFoundException, so every name used in the menu functions
        /// must exist in the constructor list.
        /// </summary>
        private readonly Dictionary<string, int> menuDireitoIndexDictionary = new Dictionary<string, int>();

        #region Timer
        /// <summary>
        /// Seconds of inactivity after which the realign panel hides itself. Each realign command
        /// restarts the count.
        /// </summary>
        private const int CloseMenusInSeconds = 5;
        /// <summary>
        /// Created in the constructor with no handler. Tick is attached and detached with the
        /// visual tree, and only RestartCloseTimer starts it.
        /// </summary>
        private readonly DispatcherTimer closeRealinharTimer;
        #endregion

        #region Popups References
        // Referências dos componentes de popups de Ab para poder fechá-las.
        private DialogHost popupGerenciarAb;
        /// <summary>
        /// Captured by OnPopupBufferBordaduraOpened the first time that popup opens. It stays null
        /// until then, and every use of it here goes through ?. except in
        /// FuncaoComandoIniciarBordadura.
        /// </summary>
        private DialogHost popupBufferBordadura;
        /// <summary>
        /// Captured by OnPopupSetaBandeira on first open. While null, the bandeira functions open
        /// the popup through DialogHost.Show; once set, they reuse this host's open and close
        /// commands.
        /// </summary>
        private DialogHost popupSetaBandeira;
        #endregion


        public MenuDireitaGuiaBackup()
        {
            BotoesShownMenuDireita = new ObservableCollection<BotaoBarraInfo3D>();
            // Entry order fixes each entry's catalogue index, but menus look entries up by name,
            // so reordering here does not change which buttons a menu shows.
            botoesMenuDireita.Add(new BotaoBarraInfo3D("CurvaAbMenu", FuncaoCurvaAbMenu, ButtonIconPaths.CurvaAb, "AB", "65, 85, 0, 0", 30, "0, 0, 20, 20", 71, 83));
            botoesMenuDireita.Add(new BotaoBarraInfo3D("RetaAbMenu", FuncaoRetaAbMenu, ButtonIconPaths.RetaAb, "AB", "65, 85, 0, 0", 30, "0, 0, 20, 20", 52, 72));
            botoesMenuDireita.Add(new BotaoBarraInfo3D("CurvaLivreMenu", FuncaoCurvaLivreMenu, ButtonIconPaths.CurvaLivre, StringsNavegacao.Livre, "0, 85, 0, 0", 30, "0, 0, 0, 25", 78, 56));
            botoesMenuDireita.Add(new BotaoBarraInfo3D("PopupGerenciarAb", FuncaoPopupGerenciarAb, ButtonIconPaths.GerenciarLinhas, "", "", 30, "", 57, 60));
            // The Curva and Reta point entries share FuncaoMarcarPontoA and FuncaoMarcarPontoB.
            // They differ only in icon and layout arguments, so line type is told apart through
            // MenuTipoLinhaSelecionado and not through the action.
            botoesMenuDireita.Add(new BotaoBarraInfo3D("MarcarPontoACurva", FuncaoMarcarPontoA, ButtonIconPaths.CurvaAb, "A", "", 60, "70, 70, 0, 0", 31, 35));
            botoesMenuDireita.Add(new BotaoBarraInfo3D("MarcarPontoBCurva", FuncaoMarcarPontoB, ButtonIconPaths.CurvaAb, "B", "", 60, "70, 70, 0, 0", 31, 35));
            botoesMenuDireita.Add(new BotaoBarraInfo3D("MarcarPontoAReta", FuncaoMarcarPontoA, ButtonIconPaths.RetaAb, "A", "", 60, "75, 75, 0, 0", 21, 27));
            botoesMenuDireita.Add(new BotaoBarraInfo3D("MarcarPontoBReta", FuncaoMarcarPontoB, ButtonIconPaths.RetaAb, "B", "", 60, "75, 75, 0, 0", 21, 27));
            botoesMenuDireita.Add(new BotaoBarraInfo3D("VoltarMenuPrincipal", FuncaoVoltarMenuPrincipal, ButtonIconPaths.VoltarIcon, "", "", 30, "", 60, 60));
            botoesMenuDireita.Add(new BotaoBarraInfo3D("GravarCurvaLivre", FuncaoGravarCurvaLivre, ButtonIconPaths.PlayIcon, "", "", 30, "", 42, 36));
            // Finishing a free curve runs the same FuncaoMarcarPontoB path as marking point B on
            // an AB line: the distance check, then the return to the main menu.
            botoesMenuDireita.Add(new BotaoBarraInfo3D("FinalizarCurvaLivre", FuncaoMarcarPontoB, ButtonIconPaths.StopIcon, "", "", 30, "", 36, 36));
            botoesMenuDireita.Add(new BotaoBarraInfo3D("PausarCurvaLivre", FuncaoPausarCurvaLivre, ButtonIconPaths.PauseIcon, "", "", 30, "", 36, 36));
            botoesMenuDireita.Add(new BotaoBarraInfo3D("PausadaCurvaLivre", FuncaoPausadaCurvaLivre, ButtonIconPaths.PlayIcon, "", "", 30, "", 42, 36));
            botoesMenuDireita.Add(new BotaoBarraInfo3D("BordaduraMenu", FuncaoBordaduraMenu, ButtonIconPaths.BordaduraMenu, "", "", 30, "", 88, 88));
            botoesMenuDireita.Add(new BotaoBarraInfo3D("CriarBordadura", FuncaoCriarBordadura, ButtonIconPaths.PlayIcon, "", "", 30, "", 42, 36));
            botoesMenuDireita.Add(new BotaoBarraInfo3D("FinalizarBordadura", FuncaoFinalizarBordadura, ButtonIconPaths.StopIcon, "", "", 30, "", 36, 36));
            botoesMenuDireita.Add(new BotaoBarraInfo3D("PausarBordadura", FuncaoPausarBordadura, ButtonIconPaths.PauseIcon, "", "", 30, "", 36, 36, true, false));
            botoesMenuDireita.Add(new BotaoBarraInfo3D("PausadaBordadura", FuncaoPausadaBordadura, ButtonIconPaths.PlayIcon, "", "", 30, "", 42, 36, true, false));
            botoesMenuDireita.Add(new BotaoBarraInfo3D("OcultarBordadura", FuncaoOcultarBordadura, ButtonIconPaths.OcultarIcon, "", "", 30, "", 60, 47, true, false));
            botoesMenuDireita.Add(new BotaoBarraInfo3D("MostrarBordadura", FuncaoMostrarBordadura, ButtonIconPaths.MostrarIcon, "", "", 30, "", 54, 42, true, false));
            botoesMenuDireita.Add(new BotaoBarraInfo3D("BandeiraMenu", FuncaoBandeiraMenu, ButtonIconPaths.BandeiraMenu, "", "", 30, "", 60, 60));
            botoesMenuDireita.Add(new BotaoBarraInfo3D("MarcarBandeira", FuncaoMarcarBandeira, ButtonIconPaths.CriarBandeira, "", "", 30, "", 42, 42));
            // Both bandeira visibility entries run the same toggle. FuncaoOcultarMostrarBandeira
            // chooses the direction from ControlBandeira.ExibirImagemBandeira and not from the
            // entry that was pressed.
            botoesMenuDireita.Add(new BotaoBarraInfo3D("MostrarBandeira", FuncaoOcultarMostrarBandeira, ButtonIconPaths.MostrarIcon, "", "", 30, "", 54, 42, true, false));
            botoesMenuDireita.Add(new BotaoBarraInfo3D("OcultarBandeira", FuncaoOcultarMostrarBandeira, ButtonIconPaths.OcultarIcon, "", "", 30, "", 60, 47, true, false));
            // Filler entry with a no-op action. The free-curve and bandeira menus use it to occupy
            // a grid slot.
            botoesMenuDireita.Add(new BotaoBarraInfo3D("None", () => Task.CompletedTask, "", "", "", 30, "", 50, 50, false, true));

            // Registers each entry under its name with the index it holds in the list.
            // Dictionary.Add throws on a repeated NomeBotao, so names in the list above must be
            // unique.
            for (int i = 0; i < botoesMenuDireita.Count; i++)
            {
                menuDireitoIndexDictionary.Add(botoesMenuDireita[i].NomeBotao, i);
            }

            // Commands are created once here, and the template binds to them through the styled
            // properties.
            ComandoAbrirMenuDireito = new SynchronizedCommand(FuncaoAbrirMenuDireito);
            ComandoAbrirRealinhar = new SynchronizedCommand(FuncaoComandoAbrirRealinhar);
            ComandoFecharRealinhar = new SynchronizedCommand(FuncaoComandoFecharRealinhar);
            ComandoCarregarLinha = new SynchronizedCommand(FuncaoComandoCarregarLinha);
            ComandoApagarLinha = new SynchronizedCommand(FuncaoComandoApagarLinha);            
            ComandoIniciarBordadura = new SynchronizedCommand(FuncaoComandoIniciarBordadura);
            ComandoRealinharEsquerda = new SynchronizedCommand(FuncaoComandoRealinharEsquerda);
            ComandoRealinharCentro = new SynchronizedCommand(FuncaoComandoRealinharCentro);
            ComandoRealinharDireita = new SynchronizedCommand(FuncaoComandoRealinharDireita);
            ComandoRealinharZero = new SynchronizedCommand(FuncaoComandoRealinharZero);

            // The interval is fixed here. No Tick handler is attached until the control enters the
            // visual tree.
            closeRealinharTimer = new DispatcherTimer()
            {
                Interval = TimeSpan.FromSeconds(CloseMenusInSeconds),
            };
        }

        #region PropertiesRelatedToLinhaGuardada
        /// <summary>
        /// Plain get-only properties, assigned once in the constructor, so they raise no change
        /// notifications and need no styled property.
        /// </summary>
        public ICommand ComandoCarregarLinha { get; }
        public ICommand ComandoApagarLinha { get; }
        #endregion

        #region PropertiesRelatedToBordadura
        public ICommand ComandoIniciarBordadura { get; }
        #endregion

        /// <summary>
        /// Set to true by the Reta, Curva and Livre submenus and to false by the main menu. The
        /// bordadura and bandeira menus leave it unchanged.
        /// </summary>
        public bool ShowDistanceToLine
        {
            get => GetValue(ShowDistanceToLineProperty);
            private set => SetValue(ShowDistanceToLineProperty, value);
        }

        /// <summary>
        /// Reset to false each time the line management popup opens.
        /// </summary>
        public bool ExibirLinhasOcultas
        {
            get => GetValue(ExibirLinhasOcultasProperty);
            private set => SetValue(ExibirLinhasOcultasProperty, value);
        }

        public int ColunasMenuDireito
        {
            get => GetValue(ColunasMenuDireitoProperty);
            private set => SetValue(ColunasMenuDireitoProperty, value);
        }

        public int RowsMenuDireito
        {
            get => GetValue(RowsMenuDireitoProperty);
            private set => SetValue(RowsMenuDireitoProperty, value);
        }

        public int BufferSelecionado
        {
            get => GetValue(BufferSelecionadoProperty);
            private set => SetValue(BufferSelecionadoProperty, value);
        }

        public ObservableCollection<BotaoBarraInfo3D> BotoesShownMenuDireita
        {
            get => GetValue(BotoesShownMenuDireitaProperty);
            private set => SetValue(BotoesShownMenuDireitaProperty, value);
        }

        #region Comandos
        public ICommand ComandoAbrirMenuDireito
        {
            get => GetValue(ComandoAbrirMenuDireitoProperty);
            private set => SetValue(ComandoAbrirMenuDireitoProperty, value);
        }

        public ICommand ComandoAbrirRealinhar
        {
            get => GetValue(ComandoAbrirRealinharProperty);
            private set => SetValue(ComandoAbrirRealinharProperty, value);
        }

        public ICommand ComandoFecharRealinhar
        {
            get => GetValue(ComandoFecharRealinharProperty);
            private set => SetValue(ComandoFecharRealinharProperty, value);
        }

        public ICommand ComandoRealinharEsquerda
        {
            get => GetValue(ComandoRealinharEsquerdaProperty);
            private set => SetValue(ComandoRealinharEsquerdaProperty, value);
        }

        public ICommand ComandoRealinharCentro
        {
            get => GetValue(ComandoRealinharCentroProperty);
            private set => SetValue(ComandoRealinharCentroProperty, value);
        }

        public ICommand ComandoRealinharDireita
        {
            get => GetValue(ComandoRealinharDireitaProperty);
            private set => SetValue(ComandoRealinharDireitaProperty, value);
        }

        public ICommand ComandoRealinharZero
        {
            get => GetValue(ComandoRealinharZeroProperty);
            private set => SetValue(ComandoRealinharZeroProperty, value);
        }
        #endregion

        public bool BorderTravarVisible
        {
            get => GetValue(BorderTravarVisibleProperty);
            private set => SetValue(BorderTravarVisibleProperty, value);
        }

        /// <summary>
        /// Public setter. Assigning a non-null model also gives it a VoltarMenuPrincipalCommand
        /// bound to this control.
        /// </summary>
        public ModeloControladorVeiculoGenerico ModeloControladorVeiculo
        {
            get => GetValue(ModeloControladorVeiculoProperty);
            set => SetValue(ModeloControladorVeiculoProperty, value);
        }

        public bool MenuDireitaVisible
        {
            get => GetValue(MenuDireitaVisibleProperty);
            set => SetValue(MenuDireitaVisibleProperty, value);
        }

        public bool BotaoRealinharHitTestVisible
        {
            get => GetValue(BotaoRealinharHitTestVisibleProperty);
            set => SetValue(BotaoRealinharHitTestVisibleProperty, value);
        }

        public bool MenuDireitaEnabled
        {
            get => GetValue(MenuDireitaEnabledProperty);
            set => SetValue(MenuDireitaEnabledProperty, value);
        }

        public event EventHandler<RoutedEventArgs> RealinharShown
        {
            add => AddHandler(RealinharShownEvent, value);
            remove => RemoveHandler(RealinharShownEvent, value);
        }

        public bool MenuRealinharVisible
        {
            get => GetValue(MenuRealinharVisibleProperty);
            set => SetValue(MenuRealinharVisibleProperty, value);
        }

        #region Overrides
        static MenuDireitaGuiaBackup()
        {
            // Runs on every change of the model property. A newly assigned model gets a fresh
            // command pointing at this control's FuncaoVoltarMenuPrincipal, and a model that is
            // replaced keeps the command it was given. Nothing is installed when the value becomes
            // null.
            ModeloControladorVeiculoProperty.Changed.AddClassHandler<MenuDireitaGuiaBackup>((x, e) =>
            {
                if (x.ModeloControladorVeiculo != null)
                {
                    x.ModeloControladorVeiculo.VoltarMenuPrincipalCommand = new SynchronizedCommand(x.FuncaoVoltarMenuPrincipal);
                }
            });
        }

        /// <summary>
        /// On load the control resets to the main menu and hides the realign panel. The returned
        /// Task is not awaited, so code after the first await inside FuncaoVoltarMenuPrincipal can
        /// finish after this method has returned.
        /// </summary>
        protected override void OnLoaded(RoutedEventArgs e)
        {
            base.OnLoaded(e);

            FuncaoVoltarMenuPrincipal();
            MenuRealinharVisible = false;
        }

        protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e)
        {
            base.OnAttachedToVisualTree(e);

            // Paired with the removal in OnDetachedFromVisualTree, so timer ticks reach the
            // control only while it is part of the visual tree.
            closeRealinharTimer.Tick += this.OnCloseTimerTick;
        }

        protected override void OnDetachedFromVisualTree(VisualTreeAttachmentEventArgs e)
        {
            base.OnDetachedFromVisualTree(e);

            closeRealinharTimer.Tick -= this.OnCloseTimerTick;
        }
        #endregion

        /// <summary>
        /// Makes the timer one-shot: the panel hides and the timer stops, so nothing repeats until
        /// RestartCloseTimer runs again.
        /// </summary>
        private void OnCloseTimerTick(object sender, EventArgs e)
        {
            MenuRealinharVisible = false;
            closeRealinharTimer.Stop();
        }

        private void RestartCloseTimer()
        {
            // Stopping before starting resets the countdown to the full interval. A press at 4
            // seconds therefore keeps the panel open for another 5 seconds, not 1.
            closeRealinharTimer.Stop();
            closeRealinharTimer.Start();
        }

        #region Funções Principais
        private void FuncaoAbrirMenuDireito()
        {
            MenuDireitaVisible = true;
        }

        private void FuncaoComandoAbrirRealinhar()
        {
            // Shows the panel, starts its auto-close countdown, then notifies ancestors through
            // RealinharShown.
            MenuRealinharVisible = true;
            RestartCloseTimer();
            RaiseEvent(new RoutedEventArgs(RealinharShownEvent));
        }

        private void FuncaoComandoFecharRealinhar()
        {
            MenuRealinharVisible = false;
            // Stopping the timer here means no pending tick will hide a panel that was reopened
            // later.
            closeRealinharTimer.Stop();
        }

        /// <summary>
        /// Returns the menu to its main state. It first settles any bordadura or line creation in
        /// progress, then rebuilds the six-button, 2 by 3 layout and sets the line type to Ambos.
        /// </summary>
        private async Task FuncaoVoltarMenuPrincipal()
        {
            // A bordadura still being created needs confirmation before it is cancelled. Only an
            // exact "No" result keeps the current menu; a null result or any other text goes on to
            // cancel the bordadura.
            if (ModeloControladorVeiculo.ControlBordadura.CriandoBordadura)
            {
                object result = await DialogHost.Show(DialogType.ConfirmationPopup, new PopupConfigParams()
                {
                    TitleText = StringsNavegacao.CancelarBordadura,
                    ContentTextForeground = Avalonia.Media.Brushes.White,
                    TitleTextForeground = Avalonia.Media.Brushes.White,
                    ContentText = StringsNavegacao.DesejaCancelarCriacaoBordadura,
                    BorderWidth = 500,
                    BorderHeight = 250,
                    BorderCornerRadius = new CornerRadius(15),
                    TitleTextFontSize = 25,
                    ContentTextFontSize = 22,
                    ButtonHeight = 50,
                    ButtonWidth = 130,
                    ButtonTextFontSize = 22,
                    YesButtonText = StringsNavegacao.Sim,
                    NoButtonText = StringsNavegacao.Nao,
                }, "PopupConfirmacao").WithSync();

                if (result?.ToString() == "No")
                {
                    return;
                }

                await ModeloControladorVeiculo.ControlBordadura.CancelarBordadura().WithSync();
            }

            // Line creation is cancelled if a line is being created, or if no AB line has been
            // completed yet. With CriandoLinha false and LinhaAbCriada true, nothing is cancelled.
            if (ModeloControladorVeiculo.ControlLinhas.CriandoLinha || !ModeloControladorVeiculo.ControlLinhas.LinhaAbCriada)
            {
                await ModeloControladorVeiculo.ControlLinhas.CancelarCriacaoLinhas().WithSync();
            }

            ColunasMenuDireito = 2;
            RowsMenuDireito = 3;
            ShowDistanceToLine = false;

            // Six entries fill the 2 columns by 3 rows set just above. The collection is edited in
            // place rather than replaced, so the template keeps the same bound instance.
            BotoesShownMenuDireita.Clear();
            BotoesShownMenuDireita.Add(botoesMenuDireita[menuDireitoIndexDictionary["CurvaAbMenu"]]);
            BotoesShownMenuDireita.Add(botoesMenuDireita[menuDireitoIndexDictionary["RetaAbMenu"]]);
            BotoesShownMenuDireita.Add(botoesMenuDireita[menuDireitoIndexDictionary["CurvaLivreMenu"]]);
            BotoesShownMenuDireita.Add(botoesMenuDireita[menuDireitoIndexDictionary["BordaduraMenu"]]);
            BotoesShownMenuDireita.Add(botoesMenuDireita[menuDireitoIndexDictionary["BandeiraMenu"]]);
            BotoesShownMenuDireita.Add(botoesMenuDireita[menuDireitoIndexDictionary["PopupGerenciarAb"]]);

            if (ModeloControladorVeiculo.ControlLinhas != null)
            {
                ModeloControladorVeiculo.ControlLinhas.MenuTipoLinhaSelecionado = TipoLinha.Ambos;
            }
        }

        /// <summary>
        /// Opens the straight AB submenu: one column of four rows holding the A and B point entries
        /// plus the return entry, with the line type set to Reta. This method alone among the
        /// submenus uses ?. on the model before reaching ControlLinhas.
        /// </summary>
        private Task FuncaoRetaAbMenu()
        {
            ColunasMenuDireito = 1;
            RowsMenuDireito = 4;
            ShowDistanceToLine = true;

            BotoesShownMenuDireita.Clear();
            BotoesShownMenuDireita.Add(botoesMenuDireita[menuDireitoIndexDictionary["MarcarPontoAReta"]]);
            BotoesShownMenuDireita.Add(botoesMenuDireita[menuDireitoIndexDictionary["MarcarPontoBReta"]]);
            BotoesShownMenuDireita.Add(botoesMenuDireita[menuDireitoIndexDictionary["VoltarMenuPrincipal"]]);

            if (ModeloControladorVeiculo?.ControlLinhas != null)
            {
                ModeloControladorVeiculo.ControlLinhas.MenuTipoLinhaSelecionado = TipoLinha.Reta;
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Opens the curved AB submenu, with the same layout as the straight one but using the
        /// Curva point entries and line type Curva.
        /// </summary>
        private Task FuncaoCurvaAbMenu()
        {
            ColunasMenuDireito = 1;
            RowsMenuDireito = 4;
            ShowDistanceToLine = true;

            BotoesShownMenuDireita.Clear();
            BotoesShownMenuDireita.Add(botoesMenuDireita[menuDireitoIndexDictionary["MarcarPontoACurva"]]);
            BotoesShownMenuDireita.Add(botoesMenuDireita[menuDireitoIndexDictionary["MarcarPontoBCurva"]]);
            BotoesShownMenuDireita.Add(botoesMenuDireita[menuDireitoIndexDictionary["VoltarMenuPrincipal"]]);

            if (ModeloControladorVeiculo.ControlLinhas != null)
            {
                ModeloControladorVeiculo.ControlLinhas.MenuTipoLinhaSelecionado = TipoLinha.Curva;
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Opens the free-curve submenu. The None filler takes the second slot, so the return entry
        /// stays third, where it sits in the Reta and Curva submenus.
        /// </summary>
        private Task FuncaoCurvaLivreMenu()
        {
            ColunasMenuDireito = 1;
            RowsMenuDireito = 4;
            ShowDistanceToLine = true;

            BotoesShownMenuDireita.Clear();
            BotoesShownMenuDireita.Add(botoesMenuDireita[menuDireitoIndexDictionary["GravarCurvaLivre"]]);
            BotoesShownMenuDireita.Add(botoesMenuDireita[menuDireitoIndexDictionary["None"]]);
            BotoesShownMenuDireita.Add(botoesMenuDireita[menuDireitoIndexDictionary["VoltarMenuPrincipal"]]);

            if (ModeloControladorVeiculo.ControlLinhas != null)
            {
                ModeloControladorVeiculo.ControlLinhas.MenuTipoLinhaSelecionado = TipoLinha.Livre;
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Opens the bandeira submenu with four entries. The third is the visibility toggle:
        /// MostrarBandeira while ExibirImagemBandeira is true, otherwise OcultarBandeira.
        /// </summary>
        private Task FuncaoBandeiraMenu()
        {
            ColunasMenuDireito = 1;
            RowsMenuDireito = 4;

            BotoesShownMenuDireita.Clear();
            BotoesShownMenuDireita.Add(botoesMenuDireita[menuDireitoIndexDictionary["MarcarBandeira"]]);
            BotoesShownMenuDireita.Add(botoesMenuDireita[menuDireitoIndexDictionary["None"]]);
            BotoesShownMenuDireita.Add(ModeloControladorVeiculo.ControlBandeira.ExibirImagemBandeira ? botoesMenuDireita[menuDireitoIndexDictionary["MostrarBandeira"]] : botoesMenuDireita[menuDireitoIndexDictionary["OcultarBandeira"]]);
            BotoesShownMenuDireita.Add(botoesMenuDireita[menuDireitoIndexDictionary["VoltarMenuPrincipal"]]);

            // Once a bandeira exists, both toggle entries are enabled. This method only ever sets
            // them to true and never disables them.
            if (ModeloControladorVeiculo.ControlBandeira.BandeiraCriada)
            {
                botoesMenuDireita[menuDireitoIndexDictionary["OcultarBandeira"]].IsEnabled = true;
                botoesMenuDireita[menuDireitoIndexDictionary["MostrarBandeira"]].IsEnabled = true;
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Puts the MostrarBandeira entry into whichever toggle slot is showing, marks the bandeira
        /// on the model, then shows the arrow popup. The popup opens through DialogHost.Show until
        /// its host has been captured, and through the captured host after that.
        /// </summary>
        private async Task FuncaoMarcarBandeira()
        {
            int index = BotoesShownMenuDireita.IndexOf(ModeloControladorVeiculo.ControlBandeira.ExibirImagemBandeira ? botoesMenuDireita[menuDireitoIndexDictionary["MostrarBandeira"]] : botoesMenuDireita[menuDireitoIndexDictionary["OcultarBandeira"]]);
            BotoesShownMenuDireita[index] = botoesMenuDireita[menuDireitoIndexDictionary["MostrarBandeira"]];

            await ModeloControladorVeiculo.MarcarBandeira().WithSync();

            if (popupSetaBandeira == null)
            {
                await DialogHost.Show(DialogType.CustomPopup,
                    new PopupConfigParams(),
                    "PopupSetaBandeira",
                    OnPopupSetaBandeira).WithSync();
            }
            else
            {
                popupSetaBandeira.OpenDialogCommand.Execute(null);
            }
        }

        /// <summary>
        /// Swaps the toggle entry based on the flag before calling ShowHideBandeira. It then reads
        /// the flag again after the call, so the arrow popup follows the model's resulting state:
        /// it opens when the image is shown and closes when it is not.
        /// </summary>
        private async Task FuncaoOcultarMostrarBandeira()
        {
            int index;

            if (ModeloControladorVeiculo.ControlBandeira.ExibirImagemBandeira)
            {
                index = BotoesShownMenuDireita.IndexOf(botoesMenuDireita[menuDireitoIndexDictionary["MostrarBandeira"]]);
                BotoesShownMenuDireita[index] = botoesMenuDireita[menuDireitoIndexDictionary["OcultarBandeira"]];
            }
            else
            {
                index = BotoesShownMenuDireita.IndexOf(botoesMenuDireita[menuDireitoIndexDictionary["OcultarBandeira"]]);
                BotoesShownMenuDireita[index] = botoesMenuDireita[menuDireitoIndexDictionary["MostrarBandeira"]];
            }

            await ModeloControladorVeiculo.ShowHideBandeira().WithSync();

            if (ModeloControladorVeiculo.ControlBandeira.ExibirImagemBandeira)
            {
                if (popupSetaBandeira != null)
                {
                    popupSetaBandeira.OpenDialogCommand.Execute(null);
                }
                else if (ModeloControladorVeiculo.ControlBandeira?.BandeiraCriada == true)
                {
                    await DialogHost.Show(DialogType.CustomPopup,
                        new PopupConfigParams(),
                        "PopupSetaBandeira",
                        OnPopupSetaBandeira).WithSync();
                }
            }
            else
            {
                popupSetaBandeira?.CloseDialogCommand.Execute(null);
            }
        }

        /// <summary>
        /// Opens the bordadura submenu. Both pause entries are disabled until
        /// FuncaoComandoIniciarBordadura enables them, and the visibility entries are enabled only
        /// when a bordadura already exists. The IsEnabled values are set before the entries are
        /// added.
        /// </summary>
        private Task FuncaoBordaduraMenu()
        {
            ColunasMenuDireito = 1;
            RowsMenuDireito = 4;

            BotoesShownMenuDireita.Clear();
            botoesMenuDireita[menuDireitoIndexDictionary["PausarBordadura"]].IsEnabled = false;
            botoesMenuDireita[menuDireitoIndexDictionary["PausadaBordadura"]].IsEnabled = false;
            botoesMenuDireita[menuDireitoIndexDictionary["OcultarBordadura"]].IsEnabled = ModeloControladorVeiculo.ControlBordadura.BordaduraCriada;
            botoesMenuDireita[menuDireitoIndexDictionary["MostrarBordadura"]].IsEnabled = ModeloControladorVeiculo.ControlBordadura.BordaduraCriada;
            BotoesShownMenuDireita.Add(botoesMenuDireita[menuDireitoIndexDictionary["CriarBordadura"]]);
            BotoesShownMenuDireita.Add(botoesMenuDireita[menuDireitoIndexDictionary["PausarBordadura"]]);
            // The third slot reflects current visibility: OcultarBordadura while the bordadura is
            // visible, MostrarBordadura while it is hidden.
            BotoesShownMenuDireita.Add(ModeloControladorVeiculo.ControlBordadura.IsBordaduraVisible ? botoesMenuDireita[menuDireitoIndexDictionary["OcultarBordadura"]] : botoesMenuDireita[menuDireitoIndexDictionary["MostrarBordadura"]]);
            BotoesShownMenuDireita.Add(botoesMenuDireita[menuDireitoIndexDictionary["VoltarMenuPrincipal"]]);

            return Task.CompletedTask;
        }

        /// <summary>
        /// Acts only while the MostrarBordadura entry is displayed (index at least 0). After the
        /// model shows the bordadura, it swaps in OcultarBordadura and reopens the buffer popup if
        /// that host has been captured.
        /// </summary>
        private async Task FuncaoMostrarBordadura()
        {
            int index = BotoesShownMenuDireita.IndexOf(botoesMenuDireita[menuDireitoIndexDictionary["MostrarBordadura"]]);

            if (index >= 0)
            {
                await ModeloControladorVeiculo.MostrarBordadura().WithSync();
                BotoesShownMenuDireita[index] = botoesMenuDireita[menuDireitoIndexDictionary["OcultarBordadura"]];

                popupBufferBordadura?.OpenDialogCommand.Execute(null);
            }
        }

        /// <summary>
        /// Mirror of FuncaoMostrarBordadura. It does nothing unless OcultarBordadura is displayed,
        /// and it does not touch the buffer popup.
        /// </summary>
        private async Task FuncaoOcultarBordadura()
        {
            int index = BotoesShownMenuDireita.IndexOf(botoesMenuDireita[menuDireitoIndexDictionary["OcultarBordadura"]]);

            if (index >= 0)
            {
                await ModeloControladorVeiculo.OcultarBordadura().WithSync();
                BotoesShownMenuDireita[index] = botoesMenuDireita[menuDireitoIndexDictionary["MostrarBordadura"]];
            }
        }

        /// <summary>
        /// Returns whether point A was actually marked, which FuncaoGravarCurvaLivre relies on. It
        /// returns false when the controller is not initialized, or when an AB line already exists
        /// and the user does not answer exactly "Yes" to replacing it.
        /// </summary>
        private async Task<bool> FuncaoMarcarPontoA()
        {
            if (!ModeloControladorVeiculo.ControladorInitialized)
            {
                return false;
            }

            if (ModeloControladorVeiculo.ControlLinhas.LinhaAbCriada)
            {
                // BorderTravarVisible is true only while the confirmation dialog is awaited, and
                // is reset before the result is checked, so every path clears it.
                BorderTravarVisible = true;

                object result = await DialogHost.Show(DialogType.ConfirmationPopup, new PopupConfigParams()
                {
                    TitleText = StringsNavegacao.MarcarPontoA,
                    ContentTextForeground = Avalonia.Media.Brushes.White,
                    TitleTextForeground = Avalonia.Media.Brushes.White,
                    ContentText = StringsNavegacao.DesejaMarcarPontoA,
                    BorderWidth = 500,
                    BorderHeight = 250,
                    BorderCornerRadius = new CornerRadius(15),
                    TitleTextFontSize = 25,
                    ContentTextFontSize = 22,
                    ButtonHeight = 50,
                    ButtonWidth = 130,
                    ButtonTextFontSize = 22,
                    YesButtonText = StringsNavegacao.Sim,
                    NoButtonText = StringsNavegacao.Nao,
                }, "PopupConfirmacao").WithSync();

                BorderTravarVisible = false;

                // Stricter than FuncaoVoltarMenuPrincipal: here a null or unexpected result counts
                // as a refusal.
                if (result?.ToString() != "Yes")
                {
                    return false;
                }
            }

            await ModeloControladorVeiculo.MarcarPontoA().WithSync();
            return true;
        }

        private async Task FuncaoMarcarPontoB()
        {
            if (!ModeloControladorVeiculo.ControladorInitialized)
            {
                return;
            }

            // Point B is accepted only when DistanciaCriacaoAb is greater than 10. A value of
            // exactly 10 shows the error popup. A null ControlLinhas makes the lifted comparison
            // false, so it also ends in the error path.
            if (ModeloControladorVeiculo.ControlLinhas?.DistanciaCriacaoAb > 10)
            {
                await ModeloControladorVeiculo.MarcarPontoB().WithSync();
                // After a successful point B the menu returns to its main state, which also
                // applies that method's own bordadura and line cancellation checks.
                await FuncaoVoltarMenuPrincipal().WithSync();
            }
            else
            {
                BorderTravarVisible = true;

                await DialogHost.Show(DialogType.ErrorPopup, new PopupConfigParams()
                {
                    TitleText = StringsNavegacao.ErroMarcandoPontoB,
                    ContentTextForeground = Avalonia.Media.Brushes.White,
                    TitleTextForeground = Avalonia.Media.Brushes.White,
                    ContentText = StringsNavegacao.NaoEPossivelMarcarPontoB,
                    BorderWidth = 500,
                    BorderHeight = 250,
                    BorderCornerRadius = new CornerRadius(15),
                    TitleTextFontSize = 25,
                    ContentTextFontSize = 22,
                    ButtonHeight = 50,
                    ButtonWidth = 130,
                    ButtonTextFontSize = 22,
                }, "PopupConfirmacao").WithSync();

                BorderTravarVisible = false;
            }
        }

        /// <summary>
        /// Starts a free curve by going through the point A flow. Only a true result switches to
        /// the recording layout of finish, pause and return; on false the current menu stays as it
        /// is.
        /// </summary>
        private async Task FuncaoGravarCurvaLivre()
        {
            bool result = await FuncaoMarcarPontoA().WithSync();

            if (result)
            {
                BotoesShownMenuDireita.Clear();
                BotoesShownMenuDireita.Add(botoesMenuDireita[menuDireitoIndexDictionary["FinalizarCurvaLivre"]]);
                BotoesShownMenuDireita.Add(botoesMenuDireita[menuDireitoIndexDictionary["PausarCurvaLivre"]]);
                BotoesShownMenuDireita.Add(botoesMenuDireita[menuDireitoIndexDictionary["VoltarMenuPrincipal"]]);
            }
        }

        private Task FuncaoPausarCurvaLivre()
        {
            // The property pattern also fails when ControlLinhas is null, so pausing needs an
            // existing line that is being created and is not already paused. The pause entry is
            // swapped in place for the paused entry, keeping its slot.
            if (ModeloControladorVeiculo.ControlLinhas is { LinhaCurvaPausada: false, CriandoLinha: true })
            {
                int index = BotoesShownMenuDireita.IndexOf(botoesMenuDireita[menuDireitoIndexDictionary["PausarCurvaLivre"]]);
                BotoesShownMenuDireita[index] = botoesMenuDireita[menuDireitoIndexDictionary["PausadaCurvaLivre"]];

                ModeloControladorVeiculo.ControlLinhas.LinhaCurvaPausada = true;
            }

            return Task.CompletedTask;
        }

        private Task FuncaoPausadaCurvaLivre()
        {
            // Inverse of FuncaoPausarCurvaLivre: it resumes only a paused line that is being
            // created and puts the pause entry back into the same slot.
            if (ModeloControladorVeiculo.ControlLinhas is { LinhaCurvaPausada: true, CriandoLinha: true })
            {
                int index = BotoesShownMenuDireita.IndexOf(botoesMenuDireita[menuDireitoIndexDictionary["PausadaCurvaLivre"]]);
                BotoesShownMenuDireita[index] = botoesMenuDireita[menuDireitoIndexDictionary["PausarCurvaLivre"]];

                ModeloControladorVeiculo.ControlLinhas.LinhaCurvaPausada = false;
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Ends bordadura creation after an exact "Yes". The menu is hidden only when the model
        /// reports success; on false it stays visible with its current buttons.
        /// </summary>
        private async Task FuncaoFinalizarBordadura()
        {
            object result = await DialogHost.Show(DialogType.ConfirmationPopup, new PopupConfigParams()
            {
                TitleText = StringsNavegacao.TerminarCriacaoBordadura,
                ContentTextForeground = Avalonia.Media.Brushes.White,
                TitleTextForeground = Avalonia.Media.Brushes.White,
                ContentText = StringsNavegacao.DesejaTerminarCriarBordadura,
                BorderWidth = 500,
                BorderHeight = 250,
                BorderCornerRadius = new CornerRadius(15),
                TitleTextFontSize = 25,
                ContentTextFontSize = 22,
                ButtonHeight = 50,
                ButtonWidth = 130,
                ButtonTextFontSize = 22,
                YesButtonText = StringsNavegacao.Sim,
                NoButtonText = StringsNavegacao.Nao,
            }, "PopupConfirmacao").WithSync();

            if (result?.ToString() != "Yes")
            {
                return;
            }

            bool successful = await ModeloControladorVeiculo.FinalizarBordadura().WithSync();
            if (successful)
            {
                MenuDireitaVisible = false;
            }
        }

        private Task FuncaoPausarBordadura()
        {
            // Same pause swap as the free curve, guarded on ControlBordadura being non-null, not
            // paused and creating.
            if (ModeloControladorVeiculo.ControlBordadura is { BordaduraPausada: false, CriandoBordadura: true })
            {
                int index = BotoesShownMenuDireita.IndexOf(botoesMenuDireita[menuDireitoIndexDictionary["PausarBordadura"]]);
                BotoesShownMenuDireita[index] = botoesMenuDireita[menuDireitoIndexDictionary["PausadaBordadura"]];

                ModeloControladorVeiculo.ControlBordadura.BordaduraPausada = true;
            }

            return Task.CompletedTask;
        }

        private Task FuncaoPausadaBordadura()
        {
            // Resumes a paused bordadura and restores the pause entry in its slot.
            if (ModeloControladorVeiculo.ControlBordadura is { BordaduraPausada: true, CriandoBordadura: true })
            {
                int index = BotoesShownMenuDireita.IndexOf(botoesMenuDireita[menuDireitoIndexDictionary["PausadaBordadura"]]);
                BotoesShownMenuDireita[index] = botoesMenuDireita[menuDireitoIndexDictionary["PausarBordadura"]];

                ModeloControladorVeiculo.ControlBordadura.BordaduraPausada = false;
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Closes any captured popups and hides the menu while the buffer selection popup is shown.
        /// The menu is shown again once the awaited Show call returns.
        /// </summary>
        private async Task FuncaoCriarBordadura()
        {
            HidePopups();

            MenuDireitaVisible = false;
            // Each new bordadura starts from buffer 0 rather than the last value chosen.
            BufferSelecionado = 0;

            // Pausa menu direito pelo tempo do popup estar aberto
            await DialogHost.Show(DialogType.CustomPopup,
                new PopupConfigParams(),
                "PopupBufferBordadura",
                OnPopupBufferBordaduraOpened).WithSync();

            MenuDireitaVisible = true;
        }

        /// <summary>
        /// Same pattern as FuncaoCriarBordadura for the line management popup: close the other
        /// popups, hide the menu, show the popup, then restore the menu.
        /// </summary>
        private async Task FuncaoPopupGerenciarAb()
        {
            HidePopups();

            MenuDireitaVisible = false;

            // Pausa menu direito pelo tempo do popup estar aberto
            await DialogHost.Show(DialogType.CustomPopup,
                new PopupConfigParams(),
                "PopupGerenciarAb",
                OnPopupGerenciarAbOpened).WithSync();

            MenuDireitaVisible = true;
        }
        #endregion

        #region PopupOpenedCallback
        private void OnPopupGerenciarAbOpened(object sender, DialogOpenedEventArgs e)
        {
            // Runs on every open, before the capture guard, so hidden lines are reset even when
            // the host is already stored.
            ExibirLinhasOcultas = false;

            // Keeps only the first host seen, and ignores senders that are not a DialogHost.
            if (sender is not DialogHost host || popupGerenciarAb != null)
            {
                return;
            }

            popupGerenciarAb = host;
        }

        private void OnPopupBufferBordaduraOpened(object sender, DialogOpenedEventArgs e)
        {
            if (sender is not DialogHost host || popupBufferBordadura != null)
            {
                return;
            }

            popupBufferBordadura = host;
        }

        private void OnPopupSetaBandeira(object sender, DialogOpenedEventArgs e)
        {
            if (sender is not DialogHost host || popupSetaBandeira != null)
            {
                return;
            }

            popupSetaBandeira = host;
        }

        /// <summary>
        /// Loads the selected stored AB line, then closes the management popup if its host was
        /// captured.
        /// </summary>
        private async Task FuncaoComandoCarregarLinha()
        {
            await ModeloControladorVeiculo.CarregarLinhaAbGuardadaSelecionada().WithSync();

            popupGerenciarAb?.CloseDialogCommand.Execute(null);
        }

        /// <summary>
        /// Deletes the selected stored line only after an exact "Yes". This dialog uses its own
        /// identifier, "ApagarLinhaPopup", while the other confirmations here use
        /// "PopupConfirmacao".
        /// </summary>
        private async Task FuncaoComandoApagarLinha()
        {
            object result = await DialogHost.Show(DialogType.ConfirmationPopup, new PopupConfigParams()
            {
                TitleText = StringsNavegacao.ApagarLinha,
                ContentTextForeground = Avalonia.Media.Brushes.White,
                TitleTextForeground = Avalonia.Media.Brushes.White,
                ContentText = StringsNavegacao.DesejaApagarLinhaSelecionada,
                BorderWidth = 500,
                BorderHeight = 250,
                BorderCornerRadius = new CornerRadius(15),
                TitleTextFontSize = 25,
                ContentTextFontSize = 22,
                ButtonHeight = 50,
                ButtonWidth = 130,
                ButtonTextFontSize = 22,
                YesButtonText = StringsNavegacao.Sim,
                NoButtonText = StringsNavegacao.Nao,
            }, "ApagarLinhaPopup").WithSync();

            if (result?.ToString() == "Yes")
            {
                await ModeloControladorVeiculo.RemoverMostrarLinhaGuardadaSelecionada().WithSync();
            }
        }

        /// <summary>
        /// Starts the bordadura with the selected buffer and enables both pause entries. It
        /// replaces CriarBordadura with FinalizarBordadura in the same slot, then closes the buffer
        /// popup. Example: [Criar, Pausar, Ocultar, Voltar] becomes [Finalizar, Pausar, Ocultar,
        /// Voltar] with Pausar now enabled.
        /// </summary>
        private Task FuncaoComandoIniciarBordadura()
        {
            ModeloControladorVeiculo.IniciarBordadura(BufferSelecionado);

            botoesMenuDireita[menuDireitoIndexDictionary["PausarBordadura"]].IsEnabled = true;
            botoesMenuDireita[menuDireitoIndexDictionary["PausadaBordadura"]].IsEnabled = true;
            int index = BotoesShownMenuDireita.IndexOf(botoesMenuDireita[menuDireitoIndexDictionary["CriarBordadura"]]);
            BotoesShownMenuDireita[index] = botoesMenuDireita[menuDireitoIndexDictionary["FinalizarBordadura"]];

            popupBufferBordadura.CloseDialogCommand.Execute(null);

            return Task.CompletedTask;
        }

        private Task FuncaoComandoRealinharEsquerda()
        {
            // Every realign press restarts the auto-close countdown before acting, so the panel
            // stays open while the user keeps adjusting.
            RestartCloseTimer();
            // The lateral distance is divided by 100, so a value of 5 gives 0.05, and 0.05 is also
            // used if the division yields null. The target-typed new builds RealinharEsquerda's
            // parameter from that number. Nothing is called when the model or ControlRealinhar is
            // null.
            ModeloControladorVeiculo?.ControlRealinhar?.RealinharEsquerda(new(ModeloControladorVeiculo?.Parametros.DistanciaRealinhamentoLateral / 100 ?? 0.05));

            return Task.CompletedTask;
        }

        private Task FuncaoComandoRealinharCentro()
        {
            RestartCloseTimer();
            // Centering goes through a method on the model itself, not through ControlRealinhar.
            ModeloControladorVeiculo?.RealinharCentro();

            return Task.CompletedTask;
        }

        private Task FuncaoComandoRealinharDireita()
        {
            RestartCloseTimer();
            // Same distance rule as FuncaoComandoRealinharEsquerda: the parameter divided by 100,
            // falling back to 0.05.
            ModeloControladorVeiculo?.ControlRealinhar?.RealinharDireita(new(ModeloControladorVeiculo?.Parametros.DistanciaRealinhamentoLateral / 100 ?? 0.05));

            return Task.CompletedTask;
        }

        private Task FuncaoComandoRealinharZero()
        {
            RestartCloseTimer();
            // Zeroing takes no distance and is skipped when the model or ControlRealinhar is null.
            ModeloControladorVeiculo?.ControlRealinhar?.RealinharZero();

            return Task.CompletedTask;
        }
        #endregion

        // Metodo para fechar popups abertos durante a execução de alguma ação. Ex: alterar buffer
        private void HidePopups()
        {
            // Closes the management and buffer popups if their hosts were captured. The bandeira
            // arrow popup is left as it is.
            popupGerenciarAb?.CloseDialogCommand.Execute(null);
            popupBufferBordadura?.CloseDialogCommand.Execute(null);
        }
    }
}
