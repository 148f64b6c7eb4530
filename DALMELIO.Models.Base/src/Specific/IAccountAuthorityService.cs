/*
 * Manages roles, accounts and the current account. It covers loading and saving, logging in and
 * out, creating, updating and deleting accounts, looking up roles by name or ID, authority checks,
 * XML export and import of accounts, and an auto-logout timer. AccountChanged and AccountUpdated
 * each carry the IVPAccount concerned.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace DALMELIO.Models.Base.Specific
{
    public interface IAccountAuthorityService
    {
        IList<IVPRole> VPRoles { set; get; }
        IList<IVPAccount> VPAccounts { set; get; }

        IVPAccount CurrentAccount { set; get; }

        bool OpenFromDoubleClick { get; set; }

        event System.EventHandler<IVPAccount> AccountChanged;

        event System.EventHandler<IVPAccount> AccountUpdated;

        void Load(bool selfReload = false);
        void SaveAs(string folder);

        LoginResult LogIn(IVPAccount account);
        void LogOut();
        void LogOutOnZalnovioClose();

        UpdateResult SaveRole(IVPRole role);

        UpdateResult UpdateAccount(IVPAccount account);

        /// <summary>
        /// Returns a CreateAccountResult and passes a message out through errorMessage.
        /// </summary>
        CreateAccountResult CreateAccount(IVPAccount account, out string errorMessage);

        DeleteResult DeleteAccount(IVPAccount account);

        /// <summary>
        /// Takes the caller's list as names and returns nothing.
        /// </summary>
        void GetRoleNames(IList<string> names, RoleNamesGetState state);

        IVPRole GetRoleByName(string name);

        IVPRole GetRoleByID(int id);

        bool CheckAccountNameAllowabel(string accountName, out string err);

        bool GetSystemAuthorityEnable(SystemAuthorities authorities);


        bool ShowAuthorityEnableWindow(SystemAuthorities authorities, string authorityNotEnabledText);

        bool GetEnableByRoleIDs(IList<int> roleID);

        XElement ExportAccount();

        void ImportAccount(XElement node);

        void LoginByHistory();

        void StopAutoLogoutTimer();

        void StartAutoLogoutTimer(bool showMessenger = true);

        void CheckAuthotityManagment();
    }
}
