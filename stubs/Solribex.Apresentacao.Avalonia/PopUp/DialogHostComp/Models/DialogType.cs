// Stand-in for the maker's control library (Solribex.Apresentacao.Avalonia): kinds of dialog DialogHost.Show can open.
namespace Solribex.Apresentacao.Avalonia.PopUp.DialogHostComp.Models
{
    public enum DialogType
    {
        /// <summary>Título, texto e um botão ("Ok").</summary>
        Popup,
        /// <summary>Como <see cref="Popup"/>, para erros.</summary>
        ErrorPopup,
        /// <summary>Título, texto e dois botões ("Yes"/"No").</summary>
        ConfirmationPopup,
        /// <summary>O conteúdo do próprio DialogHost.</summary>
        CustomPopup
    }
}
