// Replacement for MVVM Light's Messenger, which is not served: the calls this program makes, handed on to CommunityToolkit.Mvvm's messenger.
namespace GalaSoft.MvvmLight.Messaging
{
    using System;
    using CommunityToolkit.Mvvm.Messaging;

    /// <summary>
    /// Delivers a message to the recipients registered for its type under the same token.
    /// </summary>
    public class Messenger
    {
        public static Messenger Default { get; } = new Messenger();

        /// <summary>
        /// String tokens only; MVVM Light takes any object.
        /// </summary>
        public void Register<TMessage>(object recipient, string token, Action<TMessage> action) where TMessage : class
        {
            WeakReferenceMessenger.Default.Register<object, TMessage, string>(recipient, token, (r, m) => action(m));
        }

        public void Send<TMessage>(TMessage message, string token) where TMessage : class
        {
            WeakReferenceMessenger.Default.Send(message, token);
        }
    }
}
