/*
 * Models one account and builds the SQL text that inserts, updates and deletes its row in the
 * Accounts table, whose schema and seed row are kept as constants. Text values are put into quoted
 * literals after EscapeSql doubles their single quotes. Booleans are written as 1 or 0, and the
 * role is stored by its numeric ID, which references Roles. GetInsertAccountQuery assigns ID and
 * CreatorID on the instance, so update and delete queries built afterwards use that new ID.
 */
namespace DALMELIO.Services.Zalnovio.AccountAuthority
{
    using System;
    using DALMELIO.Models.Base.Specific;

    public class VPAccount : IVPAccount
    {
        /// <summary>
        /// Starts true, so a new account is enabled unless the Enabled setter changes it.
        /// </summary>
        private bool _enabled = true;
        public string ID { get; set; }

        public string Name { get; set; }
        public IVPRole AccountRole { get; set; }
        public string Description { get; set; }
        public string Password { get; set; }

        public string ExternalID { get; set; }

        /// <summary>
        /// The setter ignores writes while AccountRole has the Admin ID (0): with that role,
        /// Enabled = false leaves it true. If Enabled is set before AccountRole is assigned, the
        /// write goes through.
        /// </summary>
        public new bool Enabled
        {
            get => _enabled;
            set
            {
                if (AccountRole != null && AccountRole.ID == (int)VPRole.ERole.Admin)
                {
                    return;
                }
                else
                {
                    _enabled = value;
                }
            }
        }

        public bool Forbidden { get; set; }

        public bool UseExternalID { get; set; }
        public DateTime CreateTime { get; set; }
        public string CreatorID { get; set; }


        public const string TableName_AccountTable = "Accounts";
        /// <summary>
        /// ID is text, and Enabled defaults to 0 in the table, unlike the in-memory default of
        /// true.
        /// </summary>
        public const string CreateTable_AccountTable = @"CREATE TABLE IF NOT EXISTS Accounts (
ID TEXT PRIMARY KEY,
Name VARCHAR(255) NOT NULL,
Description TEXT,
UseExternalID INTEGER NOT NULL DEFAULT 0,
Enabled INTEGER NOT NULL DEFAULT 0,
Forbidden INTEGER NOT NULL DEFAULT 0,
CreateTime TEXT,
Password TEXT,
ExternalID TEXT,
AccountRole INTEGER,
CreatorID TEXT,
FOREIGN KEY (AccountRole) REFERENCES Roles(ID));";

        public const string InitTable_AccountTable = @"INSERT INTO Accounts (ID, Name, Description, Password, ExternalID, Enabled, Forbidden, UseExternalID, AccountRole, CreateTime, CreatorID)
VALUES 
('20240101', 'admin', '管理员', 'admin', '', 1, 1,1,0,'2024-1-1 0:0:0','20240101')";

        /// <summary>
        /// Turns O'Neil into O''Neil for a quoted literal; null stays null, which string.Format
        /// writes as empty text.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value?.Replace("'", "''");
        }

        /// <summary>
        /// AccountRole must be non-null because its ID is read. UseExternalID is written inside
        /// quotes as '1' or '0', while Enabled and Forbidden are bare numbers.
        /// </summary>
        public string GetUpdateAccountQuery()
        {
            return string.Format(@"UPDATE {0} SET 
                    Name = '{1}', -- 更新Name字段为你想要的新值（这里仅为示例）
                    Description = '{2}', -- 更新Description字段为你想要的新值
                    Enabled = {3}, -- 更新Enabled字段为true（如果要改为false则为0）
                    Forbidden = {4}, -- 更新Forbidden字段为false（如果要改为true则为1）
                    Password = '{5}',
                    ExternalID = '{6}',
                    UseExternalID = '{7}',
                    AccountRole = {8} 
                WHERE ID = '{9}';", TableName_AccountTable, EscapeSql(Name), EscapeSql(Description), Enabled ? 1 : 0, Forbidden ? 1 : 0, EscapeSql(Password), EscapeSql(ExternalID), UseExternalID? 1 : 0,AccountRole.ID, EscapeSql(ID));
        }

        public string GetInsertAccountQuery(string _creatorID)
        {
            // The new ID is the current UTC tick count as decimal text, so IDs differ only when
            // calls fall on different ticks.
            string id = DateTime.UtcNow.Ticks.ToString();
            ID = id;
            CreatorID = _creatorID;
            // CreateTime goes in with DateTime's default text form for the current culture and is
            // not passed through EscapeSql.
            return string.Format(@"INSERT INTO {0} 
                (ID, Name, Description, Password, ExternalID, Enabled, Forbidden, UseExternalID, AccountRole,CreateTime,CreatorID)
                VALUES 
                ('{1}','{2}', '{3}', '{4}', '{5}', {6}, {7},{8},{9},'{10}','{11}')",
               TableName_AccountTable, EscapeSql(ID), EscapeSql(Name), EscapeSql(Description), EscapeSql(Password), EscapeSql(ExternalID), Enabled ? 1 : 0, Forbidden ? 1 : 0, UseExternalID ? 1:0, AccountRole.ID,CreateTime,EscapeSql(CreatorID));
        }

        public string GetDeleteAccountQuery()
        {
            // Deletes by the current ID; if ID is null the condition becomes ID = ''.
            return "DELETE FROM Accounts WHERE ID = '" + EscapeSql(ID) + "';";
        }
    }
}
