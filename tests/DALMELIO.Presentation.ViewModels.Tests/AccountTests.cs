using System.Collections.Generic;
using DALMELIO.Core;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Presentation.ViewModels.AccountAuthority;
using DALMELIO.Services.Zalnovio.AccountAuthority;
using Moq;
using Xunit;

namespace DALMELIO.Presentation.ViewModels.Tests
{
    /// <summary>
    /// The account window's create and edit pages.
    /// </summary>
    public class AccountTests
    {
        [Fact]
        public void CreateAndEditPages_TheirConfirmHandsTheAccountToTheService_ButNotAMistypedOne()
        {
            var services = ServiceManager.Instance;
            ServiceManager.SetServiceManager(new ServiceManager());
            TranslateHelper.Initialize("English", new[] { "English" });
            try
            {
                var admin = new VPAccount { Name = "admin", Password = "1", AccountRole = new VPRole() };
                var accounts = new Mock<IAccountAuthorityService>();
                accounts.SetupGet(s => s.CurrentAccount).Returns(admin);
                accounts.SetupGet(s => s.VPRoles).Returns(new List<IVPRole>());
                accounts.SetupGet(s => s.VPAccounts).Returns(new List<IVPAccount>());
                string err;
                accounts.Setup(s => s.CheckAccountNameAllowabel(It.IsAny<string>(), out err)).Returns(true);
                accounts.Setup(s => s.CreateAccount(It.IsAny<IVPAccount>(), out err)).Returns(CreateAccountResult.Success);
                ServiceManager.Instance.RegisterService(typeof(IAccountAuthorityService), accounts.Object);
                ServiceManager.Instance.RegisterService(typeof(IMessageBoxService), new Mock<IMessageBoxService>().Object);
                ServiceManager.Instance.RegisterService(typeof(ILoggerService), new Mock<ILoggerService> { DefaultValue = DefaultValue.Mock }.Object);
                var vm = new AccountAuthoritySettingViewModel();

                vm.AddUserAccountCommand.Execute(null);
                vm.CreateAccount.Password = "2";
                vm.CreateAccount.CheckPassword = "3";
                vm.DoCreateCommand.Execute(null);
                accounts.Verify(s => s.CreateAccount(It.IsAny<IVPAccount>(), out err), Times.Never());
                vm.CreateAccount.CheckPassword = "2";
                vm.DoCreateCommand.Execute(null);
                accounts.Verify(s => s.CreateAccount(It.Is<IVPAccount>(a => a.Password == "2"), out err));

                vm.SelectedVPAccount = admin;
                vm.EditAccountCommand.Execute(null);
                vm.SelectedEditAccount.NewPassword = "4";
                vm.DoEditCommand.Execute(null);
                accounts.Verify(s => s.UpdateAccount(It.Is<IVPAccount>(a => a == admin && a.Password == "4")));
            }
            finally
            {
                ServiceManager.SetServiceManager(services);
            }
        }

        [Fact]
        public void EditPage_SavingAnAccountKeepsItsCreationTime()
        {
            var services = ServiceManager.Instance;
            ServiceManager.SetServiceManager(new ServiceManager());
            TranslateHelper.Initialize("English", new[] { "English" });
            try
            {
                var accounts = new Mock<IAccountAuthorityService>();
                string err;
                accounts.Setup(s => s.CheckAccountNameAllowabel(It.IsAny<string>(), out err)).Returns(true);
                ServiceManager.Instance.RegisterService(typeof(IAccountAuthorityService), accounts.Object);
                var created = new System.DateTime(2020, 1, 2, 3, 4, 5);
                var account = new VPAccount { Name = "op", Password = "1", AccountRole = new VPRole(), CreateTime = created };
                var vm = new EditableAccountViewModel();
                vm.Initialize(account);
                vm.VPAccountDescription = "edited";

                Assert.Equal(created, vm.ToVPAccount().CreateTime);
            }
            finally
            {
                ServiceManager.SetServiceManager(services);
            }
        }

        [Fact]
        public void RoleSelect_ClearingEveryoneWithNoRoleLeftSelectedKeepsTheLevel()
        {
            var services = ServiceManager.Instance;
            ServiceManager.SetServiceManager(new ServiceManager());
            TranslateHelper.Initialize("English", new[] { "English" });
            try
            {
                var role = new DALMELIO.Services.Zalnovio.HMI.HMIMiniumRole { Everyone = true, HMIMinimumRoleLevel = 100 };
                var vm = new RoleSelectViewModel("Role", role, ModeOfRoleSelectViewModel.Edit, "Tool");

                vm.AllRoles[0].IsSelected = false;

                Assert.False(role.Everyone);
                Assert.Equal(100, role.HMIMinimumRoleLevel);
            }
            finally
            {
                ServiceManager.SetServiceManager(services);
            }
        }
    }
}
