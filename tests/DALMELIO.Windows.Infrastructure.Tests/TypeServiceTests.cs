using System;
using System.Collections.Generic;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Core.Image;
using Xunit;

namespace DALMELIO.Windows.Infrastructure.Tests
{
    public class TypeServiceTests
    {
        [Fact]
        public void SavedTypeNamesLoadBackToTheSameTypes()
        {
            var service = new TypeService();
            Assert.Equal("Int32", service.GetTypeName(typeof(int)));
            Assert.Equal("List<VPImage>", service.GetTypeName(typeof(List<VPImage>)));

            foreach (var type in new[] { typeof(double[]), typeof(BitmapContainer), typeof(BitmapContainer[]),
                         typeof(Dictionary<string, List<BitmapContainer>>) })
            {
                Assert.Equal(type, service.GetType(service.GetTypeName(type)));
            }
        }

        [Fact]
        public void AnUnresolvableNameIsReportedAndGivesNull()
        {
            TranslateHelper.Initialize("English", new[] { "English" });
            var messenger = new Messenger();
            ServiceManager.Instance.RegisterService(typeof(IMessengerService), messenger);

            Assert.Null(new TypeService().GetType("{No.Such.Type$No.Such.Assembly$/nowhere/No.Such.Assembly.dll}"));
            Assert.Equal(MessageType.Error, messenger.Last);
        }

        [Fact]
        public void AnUnresolvableNameWithoutAssemblyIsReportedAndGivesNull()
        {
            TranslateHelper.Initialize("English", new[] { "English" });
            var messenger = new Messenger();
            ServiceManager.Instance.RegisterService(typeof(IMessengerService), messenger);

            Assert.Null(new TypeService().GetType("No.Such.Type"));
            Assert.Equal(MessageType.Error, messenger.Last);
        }

        [Fact]
        public void AGenericTypeWithAnUnresolvableArgumentIsReportedAndGivesNull()
        {
            TranslateHelper.Initialize("English", new[] { "English" });
            var messenger = new Messenger();
            ServiceManager.Instance.RegisterService(typeof(IMessengerService), messenger);

            Assert.Null(new TypeService().GetType("{System.Collections.Generic.List`1$mscorlib}<{No.Such.Type$No.Such.Assembly}>"));
            Assert.Equal(MessageType.Error, messenger.Last);
        }

        private class Messenger : IMessengerService
        {
            public MessageType? Last;
            public event CollectionChangedEventHandler<IMessage> MessagesChanged { add { } remove { } }
            public int MessageCount => 0;
            public List<IMessage> GetMessages() => new List<IMessage>();
            public void AddMessage(object sender, string message, MessageType messageType, SenderType senderType = SenderType.Unkown) => Last = messageType;
            public void RemoveMessage(IMessage message) { }
            public void ClearMessages() { }
            public void Reset() { }
        }
    }
}
