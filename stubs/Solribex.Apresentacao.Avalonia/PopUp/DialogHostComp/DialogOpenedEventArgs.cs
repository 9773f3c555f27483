// Stand-in for the maker's control library (Solribex.Apresentacao.Avalonia): arguments of the "dialog opened" callback.
using System;

namespace Solribex.Apresentacao.Avalonia.PopUp.DialogHostComp
{
    public class DialogOpenedEventArgs : EventArgs
    {
    }
}
