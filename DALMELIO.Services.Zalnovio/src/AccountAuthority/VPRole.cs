/*
 * Models a role row in the Roles table and builds its seed and update SQL. Authorities are held as
 * a list of SystemAuthorities values and stored as one text of enum names, each followed by a
 * comma: GetRoleAuthorities writes this text and the instance InitRoleAuthorities(string) reads it
 * back. CanDesign has no field of its own and reads or edits the presence of
 * SystemAuthorities.软件设计 in that list. The seed gives roles 0 to 2 computed authority lists and
 * roles 3 to 9 empty, disabled entries.
 */
namespace DALMELIO.Services.Zalnovio.AccountAuthority
{
    using System;
    using System.Collections.Generic;
    using DALMELIO.Models.Base.Specific;

    public class VPRole : IVPRole
    {


        public const string TableName_RoleTable = "Roles";
        public const string CreateTable_RoleTable = @"CREATE TABLE IF NOT EXISTS Roles 
(ID INTEGER PRIMARY KEY,
Name VARCHAR(255) NOT NULL,
Description TEXT,
Enabled INTEGER NOT NULL DEFAULT 1,
Forbidden INTEGER NOT NULL DEFAULT 0,
RoleAuthorities TEXT,
CanDesign INTEGER NOT NULL DEFAULT 1,
Level INTEGER  NOT NULL DEFAULT 0);";
        /// <summary>
        /// Role 0 gets every authority, and roles 1 and 2 get those not marked admin-only. Row IDs
        /// match the ERole values.
        /// </summary>
        public static string InitTable_RoleTable()
        {
            return @"INSERT INTO Roles (ID, Name, Description, Level, Enabled, Forbidden,CanDesign,RoleAuthorities)
VALUES 
(0, '管理员', '管理员角色', 0, 1, 0, 1,'" + InitRoleAuthorities(0) + @"'),
(1, '工程师', '编辑角色', 1, 1, 0, 1,'" + InitRoleAuthorities(1) + @"'),
(2, '操作员', '只读角色', 2, 1, 0, 1,'" + InitRoleAuthorities(2) + @"'),
(3, 'Role3', '空角色', 3, 0, 0, 1,''),
(4, 'Role4', '空角色', 4, 0, 0, 1,''),
(5, 'Role5', '空角色', 5, 0, 0, 1,''),
(6, 'Role6', '空角色', 6, 0, 0, 1,''),
(7, 'Role7', '空角色', 7, 0, 0, 1,''),
(8, 'Role8', '空角色', 8, 0, 0, 1,''),
(9, 'Role9', '空角色', 9, 0, 0, 1,'');";
        }

        /// <summary>
        /// Walks all SystemAuthorities names in declaration order and appends "Name," for each kept
        /// one, so names A and B give "A,B,". For ID 0 (Admin) nothing is filtered; any other ID
        /// drops names for which IsOnlyAdminAuthority returns true.
        /// </summary>
        public static string InitRoleAuthorities(int ID)
        {
            string mRoleAuthorities = "";
            foreach (var f in Enum.GetNames(typeof(SystemAuthorities)))
            {
                if (!AuthorityAttributeHelper.IsOnlyAdminAuthority(f) || ID == (int)ERole.Admin)
                {
                    mRoleAuthorities += f + ",";
                }
            }
            return mRoleAuthorities;
        }

        public int ID { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public new bool Enabled { get; set; }
        public new bool Forbidden { get; set; }

        /// <summary>
        /// The getter needs RoleAuthorities non-null. Setting true adds the flag only when it is
        /// missing. Setting false removes only the first occurrence, so a duplicate loaded from
        /// text would keep the getter true.
        /// </summary>
        public new bool CanDesign
        {
            get
            {
                return RoleAuthorities.Contains(SystemAuthorities.软件设计);
            }
            set
            {
                if (value)
                {
                    if (!RoleAuthorities.Contains(SystemAuthorities.软件设计))
                    {
                        RoleAuthorities.Add(SystemAuthorities.软件设计);
                    }
                }
                else
                {
                    if (RoleAuthorities.Contains(SystemAuthorities.软件设计))
                    {
                        RoleAuthorities.Remove(SystemAuthorities.软件设计);
                    }
                }
            }
        }

        public int Level { get; set; }

        /// <summary>
        /// Starts empty. Replacing it with null breaks CanDesign and both text builders.
        /// </summary>
        public IList<SystemAuthorities> RoleAuthorities { get; set; } = new List<SystemAuthorities>();



        /// <summary>
        /// CanDesign is derived from the list, so the stored column follows RoleAuthorities. ID is
        /// written unquoted as an integer. Quotes in Name and Description are doubled inline, but
        /// the authority text is inserted as built.
        /// </summary>
        public string GetUpdateRoleQuery()
        {
            return string.Format(@"UPDATE {0} SET 
                    Name = '{1}', -- 更新Name字段为你想要的新值（这里仅为示例）
                    Description = '{2}', -- 更新Description字段为你想要的新值
                    Enabled = {3}, -- 更新Enabled字段为true（如果要改为false则为0）
                    Forbidden = {4}, -- 更新Forbidden字段为false（如果要改为true则为1）
                    CanDesign = {5},
                    RoleAuthorities = '{6}' 
                WHERE ID = {7};", TableName_RoleTable, Name?.Replace("'", "''"), Description?.Replace("'", "''"), Enabled ? 1 : 0, Forbidden ? 1 : 0, CanDesign ? 1 : 0, GetRoleAuthorities(), ID);
        }
        /// <summary>
        /// Uses the same trailing-comma format as the static builder; an empty list gives "".
        /// </summary>
        private string GetRoleAuthorities()
        {
            string mRoleAuthorities = "";
            foreach (var f in RoleAuthorities)
            {
                mRoleAuthorities += f.ToString() + ",";
            }
            return mRoleAuthorities;
        }

        /// <summary>
        /// Clears the list, then refills it. Splitting "A,B," leaves an empty last piece, which
        /// TryParse rejects, so it is skipped, as are unknown names. Matching ignores case, and
        /// numeric text such as "3" also parses. A null argument throws at Split.
        /// </summary>
        public void InitRoleAuthorities(string authorities)
        {
            var arr = authorities.Split(new char[] { ',' });
            RoleAuthorities.Clear();

            foreach (var auth in arr)
            {
                if (Enum.TryParse(auth, true, out SystemAuthorities result))
                {
                    RoleAuthorities.Add(result);
                }
            }
        }


        /// <summary>
        /// Values equal the Roles.ID values of the seeded rows. None (-1) has no seeded row.
        /// </summary>
        public enum ERole
        {
            None = -1,
            Admin = 0,
            Engineer = 1,
            Operator = 2,
            Role3 = 3,
            Role4 = 4,
            Role5 = 5,
            Role6 = 6,
            Role7 = 7,
            Role8 = 8,
            Role9 = 9,
        }
    }
}
