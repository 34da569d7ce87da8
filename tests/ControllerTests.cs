/*
 * Unit tests that drive ERD_Control only through the Diagram helpers and its public getters. They
 * check entity creation and attribute layout, relation wiring and the keys it copies, duplicate
 * and self relations, hit tests, relation editing, automatic layout and clearing. Most tests start
 * from University, so their numbers follow from Dept at (700, 300) and Student at (300, 300).
 */
using System;
using System.Drawing;
using EasyDB;
using Xunit;
using static EasyDB.Tests.Diagram;

namespace EasyDB.Tests
{
    public class ControllerTests
    {
        [Fact]
        public void AddEntityCountsItAndRoundsItsAttributes()
        {
            ERD_Control erd = new ERD_Control();
            // Room is passed as weak, and the test then checks that Entity.GetType returns that
            // flag.
            int index = AddEntity(erd, "Room", true, 400, 300, Column("rno", "int", true, false), Column("a", "int", false, true), Column("b", "int", false, true));

            Assert.Equal(1, erd.get_entityn());
            Assert.Equal("Room", erd.get_name(index, 1));
            Assert.True(erd.getentity(index).GetType());
            for (int i = 0; i < 3; i++)
            {
                Attribute a = erd.getentity(index).GetAttribute(i);
                double dx = a.GetX() - 400, dy = a.GetY() - 300;
                // Precision 2 compares after rounding to two decimal places; each of the three
                // attributes must sit 100 units from (400, 300).
                Assert.Equal(100, Math.Sqrt(dx * dx + dy * dy), 2);
            }
            // The first attribute lands straight above the entity, at y = 300 − 100 = 200.
            Assert.Equal(300 - 100, erd.getentity(index).GetAttribute(0).GetY(), 2);
        }

        [Fact]
        public void ConnectPlacesRelationHalfwayAndCopiesKeys()
        {
            ERD_Control erd = University();
            Relation r = erd.getrelation(0);
            // Copied keys start at attribute slot 15 of the receiving entity, here Student at
            // index 1.
            Attribute fk = erd.getentity(1).GetAttribute(15);

            Assert.Equal("Dept", r.get_entityfrom());
            Assert.Equal("Student", r.get_entityto());
            // The relation sits halfway between its ends: (700 + 300) / 2 = 500, with y staying
            // 300.
            Assert.Equal(500, r.get_x());
            Assert.Equal(300, r.get_y());
            Assert.Equal("Dept_dno", fk.GetName());
            Assert.Equal("int", fk.GetType());
            Assert.Equal("Dept", fk.GetParentEntity());
            Assert.True(fk.IsFK());
            // In this 1toN the copied key is a foreign key only, not part of Student's primary
            // key.
            Assert.False(fk.IsPK());
            // With one distinct relation the repetition check returns 0.
            Assert.Equal(0, erd.checkrelationrepetion());
        }

        [Fact]
        public void KeysFollowTheRelationTypeAndTheEntityType()
        {
            ERD_Control erd = new ERD_Control();
            // Building and Course each have three key columns, so their copies fill slots 15 to 17
            // in column order; Room is weak and Note has no key.
            AddEntity(erd, "Building", false, 100, 100, Column("bno", "int", true, false), Column("site", "int", true, false), Column("city", "int", true, false));
            AddEntity(erd, "Room", true, 400, 100, Column("rno", "int", true, false));
            AddEntity(erd, "Course", false, 100, 400, Column("cno", "int", true, false), Column("term", "int", true, false), Column("year", "int", true, false));
            AddEntity(erd, "Note", false, 400, 400, Column("text", "varchar", false, true));

            Connect(erd, "has", "1to1", 100, 100, 400, 100);
            // The copied Building keys become part of Room's primary key, and the third, city,
            // lands in slot 17.
            Assert.True(erd.getentity(1).GetAttribute(15).IsPK());
            Assert.Equal("Building_city", erd.getentity(1).GetAttribute(17).GetName());

            Connect(erd, "held", "NtoN", 100, 400, 400, 100);
            // Slot 18 stays empty, so the NtoN puts no further key into Room.
            Assert.Null(erd.getentity(1).GetAttribute(18));

            // A first entity without a primary key takes the second's keys instead.
            Connect(erd, "about", "1toN", 400, 400, 100, 400);
            // Note is hit first and Course second; Course's keys land in Note as both primary and
            // foreign key, while Course gets nothing in slot 15.
            Attribute back = erd.getentity(3).GetAttribute(15);
            Assert.Equal("Course_cno", back.GetName());
            Assert.True(back.IsPK() && back.IsFK());
            Assert.Equal("Course_year", erd.getentity(3).GetAttribute(17).GetName());
            Assert.Null(erd.getentity(2).GetAttribute(15));
        }

        [Fact]
        public void RepeatedOrSelfRelationIsDropped()
        {
            ERD_Control erd = University();

            // The same two entities hit in the other order still count as a repeat: both hits
            // succeed, yet the check returns -1 and the new slot is empty.
            int again = Connect(erd, "again", "1to1", 300, 300, 700, 300);
            Assert.Equal(-1, erd.checkrelationrepetion());
            Assert.Null(erd.getrelation(again));

            // A relation whose two hits land on one entity is dropped the same way, while the
            // original relation 0 survives.
            int self = Connect(erd, "self", "1to1", 300, 300, 300, 300);
            Assert.Equal(-1, erd.checkrelationrepetion());
            Assert.Null(erd.getrelation(self));
            Assert.NotNull(erd.getrelation(0));
        }

        [Fact]
        public void EachRelationNeedsItsOwnTwoHits()
        {
            ERD_Control erd = University();
            StartRelation(erd, "next", "1toN");

            // (1500, 1500) is far from both entities, so the new relation's first hit fails; the
            // earlier relation's hits don't carry over.
            Assert.False(erd.check(1, 1500, 1500));
        }

        [Fact]
        public void HitTestsReturnTheIndexUnderTheMouse()
        {
            ERD_Control erd = University();

            // Hits need not be exact: (720, 310) falls on Dept, and (510, 290) on the relation
            // near its midpoint (500, 300).
            Assert.Equal(0, erd.Modifyentcheck(720, 310));
            Assert.Equal(1, erd.Modifyentcheck(300, 300));
            Assert.Equal(0, erd.Modifycheck(510, 290));
            Assert.Equal(1, erd.Modifyattcheck(300, 400));
            // (100, 100) is far from everything, so all three hit tests return -1 there.
            Assert.Equal(-1, erd.Modifyentcheck(100, 100));
            Assert.Equal(-1, erd.Modifycheck(100, 100));
            Assert.Equal(-1, erd.Modifyattcheck(100, 100));
        }

        [Fact]
        public void ModifySetsNameAndActionsAndDefaultsTheName()
        {
            ERD_Control erd = University();
            Assert.Equal("belongs", erd.get_name(0, 2));

            // A null name falls back to "relation"; the second and third arguments set the
            // on-delete and on-update actions.
            erd.Modify(null, "SET NULL", "CASCADE", 0);

            Assert.Equal("relation", erd.get_name(0, 2));
            Assert.Equal("SET NULL", erd.get_ondeleted(0, 2));
            Assert.Equal("CASCADE", erd.get_onupdate(0, 2));
        }

        [Fact]
        public void AutoDistributePlacesEntitiesInsideAndRelationsHalfway()
        {
            ERD_Control erd = University();
            // Course starts at (5000, 5000), far outside the rectangle, so the layout must move it
            // in.
            AddEntity(erd, "Course", false, 5000, 5000, Column("cno", "int", true, false));
            Rectangle rect = new Rectangle(20, 10, 800, 600);

            erd.AutoDistribute(rect);

            for (int i = 0; i < 3; i++)
            {
                Entity e = erd.getentity(i);
                // Contains is checked on truncated integer coordinates, and the rectangle's offset
                // of (20, 10) must be respected.
                Assert.True(rect.Contains((int)e.GetX(), (int)e.GetY()), e.GetName() + " outside");
            }
            // The relation's position is recomputed as the midpoint of its two entities' new
            // positions and compared exactly.
            Assert.Equal((erd.getentity(0).GetX() + erd.getentity(1).GetX()) / 2, erd.get_x(0, 2));
            Assert.Equal((erd.getentity(0).GetY() + erd.getentity(1).GetY()) / 2, erd.get_y(0, 2));
        }

        [Fact]
        public void NewEmptiesTheDiagram()
        {
            ERD_Control erd = University();

            erd.New();

            // After New there are no entities and relation slot 0 is empty.
            Assert.Equal(0, erd.get_entityn());
            Assert.Null(erd.getrelation(0));
        }
    }
}
