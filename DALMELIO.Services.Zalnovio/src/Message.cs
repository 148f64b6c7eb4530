using System;
using DALMELIO.Infrastructure;

namespace DALMELIO.Services.Zalnovio
{
    public class Message : IMessage
    {
        public MessageType MessageType { get; set; }     

        /// <summary>
        /// Timestamp of this message
        /// </summary>
        public DateTime Timestamp { get; set; } = DateTime.Now;

        /// <summary>
        /// The message text
        /// </summary>
        public string Text { get; set; }

        public object Sender { get; set; }

        public SenderType SenderType { get; set; }
    }
}
