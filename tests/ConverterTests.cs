using System.IO;
using System.Resources;
using EasyDB;
using Xunit;
using static EasyDB.Tests.Diagram;

namespace EasyDB.Tests
{
    public class ConverterTests
    {
        [Fact]
        public void ExportSQLWritesTablesKeysActionsAndJoinTables()
        {
            ERD_Control erd = University();
            AddEntity(erd, "Course", false, 300, 700, Column("cno", "int", true, false));
            Connect(erd, "takes", "NtoN", 300, 300, 300, 700);
            string path = Path.Combine(Folder(), "university.sql");

            erd.ConvertSQLc(path);

            // Line endings are normalised so the expected strings hold on any platform.
            string sql = File.ReadAllText(path).Replace("\r\n", "\n");
            // The file opens with two lines holding a single space each. Every table ends with ")
            // ; " plus a trailing space. Key columns carry NOT NULL.
            Assert.StartsWith(" \n \nCREATE TABLE Dept(\ndno int NOT NULL,\ndname varchar,\nPRIMARY KEY(dno)\n); \n", sql);
            Assert.Contains("CREATE TABLE Student(\nsno int NOT NULL,\nsname varchar,\nDept_dno int NOT NULL,\nPRIMARY KEY(sno),\n"
                + "FOREIGN KEY(Dept_dno) REFERENCES Dept\nON DELETE CASCADE ON UPDATE RESTRICT\n); \n", sql);
            // An N-to-N relation becomes a table named by joining both entity names. Both foreign
            // keys form its key and carry no actions.
            Assert.Contains("CREATE TABLE StudentCourse(\nStudent_sno int NOT NULL,\nCourse_cno int NOT NULL,\nPRIMARY KEY(Student_sno, Course_cno),\n"
                + "FOREIGN KEY(Student_sno) REFERENCES Student,\nFOREIGN KEY(Course_cno) REFERENCES Course\n); \n", sql);
        }

        [Fact]
        public void SavedDiagramOpensAgainAndSavesTheSameFile()
        {
            string folder = Folder();
            string first = Path.Combine(folder, "first.edb");
            string second = Path.Combine(folder, "second.edb");
            University().ConvertEDBc(first);
            ERD_Control opened = new ERD_Control();

            Assert.Equal(1, opened.LoadEDBc(first));

            Assert.Equal(2, opened.get_entityn());
            Assert.Equal("Student", opened.get_name(1, 1));
            Assert.Equal(300, opened.getentity(1).GetX());
            Assert.True(opened.getentity(1).GetAttribute(0).IsPK());
            Assert.Equal("Dept", opened.get_entityfrom(0, 2));
            Assert.Equal("RESTRICT", opened.get_onupdate(0, 2));
            opened.ConvertEDBc(second);
            // Saving, opening and saving again must give identical text, so nothing drifts on a
            // round trip.
            Assert.Equal(File.ReadAllText(first), File.ReadAllText(second));
        }

        [Fact]
        public void OpenRefusesWhatIsNotAnEdbFile()
        {
            string folder = Folder();
            // SQL text in a non-.edb file must be refused with -1. A path under a missing folder
            // gives -2.
            File.WriteAllText(Path.Combine(folder, "notes.txt"), "CREATE TABLE x(\n");

            Assert.Equal(-1, new ERD_Control().LoadEDBc(Path.Combine(folder, "notes.txt")));
            Assert.Equal(-2, new ERD_Control().LoadEDBc(Path.Combine(folder, "missing", "x.edb")));
        }

        [Fact]
        public void ImportSQLGivesBackTheExportedDiagram()
        {
            string path = Path.Combine(Folder(), "university.sql");
            ERD_Control erd = University();
            AddEntity(erd, "Course", false, 300, 700, Column("cno", "int", true, false));
            Connect(erd, "takes", "NtoN", 300, 300, 300, 700);
            erd.ConvertSQLc(path);
            ERD_Control imported = new ERD_Control();

            Assert.Equal(1, imported.ImportSQL(path));

            Entity student = imported.getentity(1);
            Assert.Equal("Dept", imported.get_name(0, 1));
            Assert.Equal("Student", student.GetName());
            Assert.True(student.GetAttribute(0).IsPK());
            Assert.False(student.GetAttribute(0).IsAllowNULL());
            Assert.True(student.GetAttribute(1).IsAllowNULL());
            Assert.Equal("Dept_dno", student.GetAttribute(15).GetName());
            Assert.True(student.GetAttribute(15).IsFK());
            Assert.Equal("Dept", imported.get_entityfrom(0, 2));
            Assert.Equal("Student", imported.get_entityto(0, 2));
            Assert.Equal("CASCADE", imported.get_ondeleted(0, 2));
            Assert.Equal("RESTRICT", imported.get_onupdate(0, 2));
            // The join table is read back as a fourth entity, index 3, with both keys as PK in
            // slots 15 and 16.
            Assert.True(imported.getentity(3).GetAttribute(15).IsPK() && imported.getentity(3).GetAttribute(16).IsPK());
        }

        [Fact]
        public void ImportSQLPassesOverLinesOutsideTables()
        {
            string path = Path.Combine(Folder(), "room.sql");
            // Blank lines and a comment before CREATE TABLE are skipped. The last column has no
            // trailing comma.
            File.WriteAllLines(path, new string[] { "", "", "-- written by hand", "CREATE TABLE Room(", "rno int NOT NULL,", "building varchar", "); " });
            ERD_Control imported = new ERD_Control();

            Assert.Equal(1, imported.ImportSQL(path));

            Assert.Equal("Room", imported.get_name(0, 1));
            Assert.Equal("building", imported.getentity(0).GetAttribute(1).GetName());
        }

        [Fact]
        public void DesignerBitmapsAreEmbedded()
        {
            // The bitmaps are looked up in the assembly that holds ERD_Control.
            ResourceManager resources = new ResourceManager("EasyDB.Properties.Resources", typeof(ERD_Control).Assembly);
            foreach (string name in new string[] { "easyDB", "Entity", "fifty", "Relation" })
                Assert.IsType<System.Drawing.Bitmap>(resources.GetObject(name));
        }
    }
}
