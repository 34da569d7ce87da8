/*
 * Helpers that build ERD_Control diagrams for the tests: Column makes one attribute, AddEntity
 * puts an entity into the next slot, StartRelation and Connect create a relation and pick its two
 * ends by position, and University returns the shared two-entity diagram. Each creation calls
 * Generateno first and then reads the static counter as the slot to fill.
 */
using System.IO;
using EasyDB;
using Xunit;

// ERD_Control keeps noentity and norelation in static fields, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EasyDB.Tests
{
    // Builds diagrams the way the designer's front end does.
    static class Diagram
    {
        public static Attribute Column(string name, string type, bool pk, bool allowNull)
        {
            Attribute a = new Attribute();
            a.SetName(name);
            a.SetType(type);
            a.SetPK(pk);
            a.SetAllowNULL(allowNull);
            return a;
        }

        /// <summary>
        /// weak goes to set_etype; own may hold at most 30 attributes and is copied into a 30-slot
        /// array whose remaining slots stay null.
        /// </summary>
        public static int AddEntity(ERD_Control erd, string name, bool weak, float x, float y, params Attribute[] own)
        {
            erd.Generateno();
            int index = ERD_Control.noentity;
            erd.setentity(new Entity(), index);
            erd.set_name(name, 1);
            erd.set_etype(weak, 1);
            Attribute[] att = new Attribute[30];
            for (int i = 0; i < own.Length; i++)
                att[i] = own[i];
            // Unlike setattrnum and setposition, these setters get no slot index, only the kind
            // flag 1 for an entity.
            erd.set_attribute(att);
            erd.setattrnum(30, index);
            erd.setposition(x, y, index);
            erd.equallyrounded(index);
            // Returns the slot read from noentity, which the tests use as the entity's index.
            return index;
        }

        public static int StartRelation(ERD_Control erd, string name, string type)
        {
            erd.Generateno();
            erd.setrelation(new Relation(), ERD_Control.norelation);
            erd.set_name(name, 2);
            erd.set_type(type, 2);
            // Returns the slot so callers can look the relation up or pass it to Modify.
            return ERD_Control.norelation;
        }

        public static int Connect(ERD_Control erd, string name, string type, float x1, float y1, float x2, float y2)
        {
            int index = StartRelation(erd, name, type);
            // Each hit is asserted, so a position that misses an entity fails the calling test at
            // once; the first hit becomes the from end, the second the to end.
            Assert.True(erd.check(1, x1, y1));
            Assert.True(erd.check(2, x2, y2));
            return index;
        }

        // Dept (700, 300) 1toN Student (300, 300), the relation modified to CASCADE / RESTRICT.
        public static ERD_Control University()
        {
            ERD_Control erd = new ERD_Control();
            AddEntity(erd, "Dept", false, 700, 300, Column("dno", "int", true, false), Column("dname", "varchar", false, true));
            AddEntity(erd, "Student", false, 300, 300, Column("sno", "int", true, false), Column("sname", "varchar", false, true));
            int r = Connect(erd, "belongs", "1toN", 700, 300, 300, 300);
            erd.Modify("belongs", "CASCADE", "RESTRICT", r);
            return erd;
        }

        public static string Folder()
        {
            // GetRandomFileName gives a fresh name under the temp folder on each call.
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            return folder;
        }
    }
}
