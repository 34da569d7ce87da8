/*
 * Builds a three-table diagram through ERD_Control, writes it out in two formats, then reads each
 * file into a fresh controller and prints what came back. AddEntity and the relation steps in Main
 * follow one order: call Generateno, read the static counter as the new slot, fill that slot, then
 * set its name and type with a kind flag of 1 for entities and 2 for relations. Print walks fixed
 * slot ranges and skips the empty ones.
 */
using System;
using System.Drawing;
using System.IO;

namespace EasyDB.Example
{
    // Does what the designer's front end does: builds a diagram, saves it as SQL and .edb, and opens both again.
    class Program
    {
        static void AddEntity(ERD_Control erd, string name, float x, float y, string[] columns)
        {
            erd.Generateno();
            int index = ERD_Control.noentity;
            erd.setentity(new Entity(), index);
            erd.set_name(name, 1);
            erd.set_etype(false, 1);
            // The array has 30 slots, so more than 30 columns would throw; unfilled slots stay
            // null.
            Attribute[] att = new Attribute[30];
            for (int i = 0; i < columns.Length; i++)
            {
                att[i] = new Attribute();
                att[i].SetName(columns[i]);
                // The first column becomes an int primary key that rejects NULL, and every later
                // one a nullable varchar.
                att[i].SetType(i == 0 ? "int" : "varchar");
                att[i].SetPK(i == 0);
                att[i].SetAllowNULL(i != 0);
            }
            erd.set_attribute(att);
            // Passes the array's capacity of 30 rather than columns.Length; Print's loops skip the
            // null slots.
            erd.setattrnum(30, index);
            erd.setposition(x, y, index);
            // Called after the position is set; in the tests this leaves each attribute 100 units
            // from the entity's position.
            erd.equallyrounded(index);
        }

        static void Print(ERD_Control erd)
        {
            // Scans 20 entity slots, 30 attribute slots per entity and 50 relation slots, printing
            // only the non-null ones.
            for (int i = 0; i < 20; i++)
            {
                Entity e = erd.getentity(i);
                if (e == null)
                    continue;
                Console.Write("  " + e.GetName() + ":");
                for (int j = 0; j < 30; j++)
                {
                    Attribute a = e.GetAttribute(j);
                    // Attribute.GetType here yields the column type string set by SetType, not
                    // object.GetType.
                    if (a != null)
                        Console.Write(" " + a.GetName() + " " + a.GetType() + (a.IsPK() ? " PK" : "") + (a.IsFK() ? " FK(" + a.GetParentEntity() + ")" : "") + (a.IsAllowNULL() ? "" : " NOT NULL") + ";");
                }
                Console.WriteLine();
            }
            for (int i = 0; i < 50; i++)
                if (erd.getrelation(i) != null)
                    Console.WriteLine("  relation " + erd.get_name(i, 2) + ": " + erd.get_entityfrom(i, 2) + " -> " + erd.get_entityto(i, 2) + " " + erd.get_type(i, 2) + ", on delete " + erd.get_ondeleted(i, 2) + ", on update " + erd.get_onupdate(i, 2));
        }

        static int Main(string[] args)
        {
            // The first command-line argument names the output folder, defaulting to "out";
            // CreateDirectory does nothing if it already exists.
            string folder = args.Length > 0 ? args[0] : "out";
            Directory.CreateDirectory(folder);
            string sql = Path.Combine(folder, "university.sql");
            string edb = Path.Combine(folder, "university.edb");

            ERD_Control erd = new ERD_Control();
            AddEntity(erd, "Dept", 700, 300, new string[] { "dno", "dname" });
            AddEntity(erd, "Student", 300, 300, new string[] { "sno", "sname", "email" });
            AddEntity(erd, "Course", 300, 700, new string[] { "cno", "title" });

            erd.Generateno();
            int r = ERD_Control.norelation;
            erd.setrelation(new Relation(), r);
            erd.set_name("belongs", 2);
            erd.set_type("1toN", 2);
            // The two hits pick the relation's first and second entity by position, Dept's and
            // then Student's, so they come after both entities exist.
            erd.check(1, 700, 300);
            erd.check(2, 300, 300);
            // The arguments are the name, the on-delete action, the on-update action and the slot.
            erd.Modify("belongs", "CASCADE", "RESTRICT", r);
            // Moves the entities into an 800 by 600 box at the origin, so the saved coordinates
            // differ from those passed above; Course, which has no relation, is placed too.
            erd.AutoDistribute(new Rectangle(0, 0, 800, 600));

            erd.ConvertSQLc(sql);
            erd.ConvertEDBc(edb);
            Console.WriteLine("wrote " + sql + " and " + edb);

            ERD_Control fromEdb = new ERD_Control();
            // The return values of LoadEDBc and ImportSQL are printed in parentheses after the
            // file name.
            Console.WriteLine("opened " + edb + " (" + fromEdb.LoadEDBc(edb) + "):");
            Print(fromEdb);
            ERD_Control fromSql = new ERD_Control();
            Console.WriteLine("imported " + sql + " (" + fromSql.ImportSQL(sql) + "):");
            Print(fromSql);
            return 0;
        }
    }
}
