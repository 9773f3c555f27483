/*
 * Code-behind for a user control bound to a work-map presentation model. It subscribes to the
 * model's ShowPopupErro event while attached to the logical tree and removes that subscription on
 * detach. Its two combo-box handlers start the model's sensor and legend update tasks without
 * awaiting them. An error event shows a popup on the UI thread and then runs the model's back
 * command.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.LogicalTree;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Avalonia.Threading;
using Solribex.Apresentacao.Avalonia.Buttons;
using Solribex.Apresentacao.Avalonia.Headers;
using Solribex.Apresentacao.Avalonia.Inputs;
using Solribex.Apresentacao.Avalonia.PopUp;
using Solribex.Apresentacao.Avalonia.PopUp.DialogHostComp;
using Solribex.Apresentacao.Avalonia.PopUp.DialogHostComp.Models;
using Solribex.Apresentacao.Avalonia.Preview;
using Solribex.Framework.Infraestrutura;
using Solribex.Maquina.Cadastro.ServicoAplicacao.DominioControlador.ModuloNavegacao.TiposControlador;
using Solribex.Maquina.Controladores.AplicativoNavegacao.Apresentacao.Converters;
using Solribex.Maquina.Controladores.AplicativoNavegacao.ModeloApresentacao.Dados.MapaTrabalho;
using Solribex.Maquina.Controladores.ControladorNavegacao.ModeloApresentacao;
using Solribex.Apresentacao.Mapa3DLight.Avalonia;
using Solribex.Mapa.Mensagens.Mapas.Dados;

namespace Solribex.Maquina.Controladores.AplicativoNavegacao.Apresentacao.Dados.MapaTrabalho;

public partial class ApresentacaoMapaTrabalho : UserControl<ModeloApresentacaoMapaTrabalho, IdentidadeTipoControladorNavegacao, Void>
{
   public ApresentacaoMapaTrabalho() => InitializeComponent();

   protected override void OnAttachedToLogicalTree(LogicalTreeAttachmentEventArgs e)
   {
      base.OnAttachedToLogicalTree(e);
      // This pairs with the removal on detach; without it, the model would keep a reference to a
      // detached control and still call its popup handler.
      ModeloApresentacao.ShowPopupErro += ShowPopupErro;
   }

   protected override void OnDetachedFromLogicalTree(LogicalTreeAttachmentEventArgs e)
   {
      base.OnDetachedFromLogicalTree(e);
      ModeloApresentacao.ShowPopupErro -= ShowPopupErro;
   }

   private void SelectingLegenda_OnSelectionChanged(object? sender, SelectionChangedEventArgs e)
   {
      if (sender is not VComboBox comboBox) return;
      // A null selection is also "not string", so clearing the list returns here without touching
      // the model.
      if (comboBox.SelectedItem is not string) return;
      
      // Chama os métodos assíncronos sem bloquear a thread da UI
      ModeloApresentacao.TaskAlterarSensor().NoSync();
      // A legend change refreshes the sensor first and then the legend; neither task is awaited,
      // so this code does not fix the order in which they finish.
      ModeloApresentacao.TaskAlterarLegenda().NoSync();
   }

   private void SelectingSensor_OnSelectionChanged(object? sender, SelectionChangedEventArgs e)
   {
      if (sender is not VComboBox comboBox) return;
      // Same guard as the legend handler, but only the sensor task is started.
      if (comboBox.SelectedItem is not string) return;
      
      // Chama os métodos assíncronos sem bloquear a thread da UI
      ModeloApresentacao.TaskAlterarSensor().NoSync();
   }

   /// <summary>
   /// Dispatcher.UIThread.Invoke runs the dialog code on the UI thread whatever thread raised the
   /// event; the tuple carries the popup's title and body text.
   /// </summary>
   private void ShowPopupErro(object? sender, (string titulo, string descricao) e) => Dispatcher.UIThread.Invoke(
      async () =>
      {
         await DialogHost.Show(
            DialogType.Popup,
            new PopupConfigParams
            {
               TitleText = e.titulo,
               ContentTextForeground = Brushes.White,
               TitleTextForeground = Brushes.White,
               ContentText = e.descricao,
               BorderWidth = 500,
               BorderHeight = 300,
               BorderCornerRadius = new CornerRadius(15),
               TitleTextFontSize = 32,
               ContentTextFontSize = 32,
               ButtonHeight = 55,
               ButtonWidth = 130,
               ButtonTextFontSize = 32
            },
            "PopupErro"
         ).WithSync();
         // This runs only after the popup call has completed, so the back navigation follows the
         // dialog instead of racing it.
         ModeloApresentacao.ComandoVoltar.Execute(null);
      }
   );
}
