/*
 * Keeps an entity-relationship diagram in memory as fixed arrays of entities and relations, and
 * answers the editor's questions about them: which shape lies under a point, how to join two
 * entities, and where to place shapes. Most setters write to a "current" slot held in the static
 * counters noentity and norelation, which Generateno chooses, so that slot must already hold an
 * object, put there by setentity or setrelation, before those setters run. A relation is built
 * over two clicks through check, which records both ends, centres the relation between them and
 * hands both entities to Assign_keys. checkrelationrepetion can then clear the slot again, and
 * saving and loading pass both arrays to a Converter.
 */
using System;
using System.Windows.Forms;



namespace EasyDB
{
    /// <summary>
    /// Holds one diagram entity: its name, centre point, box size, selection flag, a boolean type
    /// flag and an array of attribute slots in which null means empty.
    /// </summary>
    public class Entity
    {
        private string Name;
        private int AttributeNumber;
        /// <summary>
        /// X and Y are the centre of the box, because the hit tests in ERD_Control reach half the
        /// width and half the height to either side of them.
        /// </summary>
        private float X;
        private float Y;
        private float Width;
        private float Height;
        private bool Selected;
        /// <summary>
        /// A plain flag that is set through SetType; the code here only stores it and returns it.
        /// </summary>
        private bool Type;
        /// <summary>
        /// Starts with 30 slots, but the scans in ERD_Control look only at indexes 0 to 14.
        /// </summary>
        private Attribute[] ArrAttribute;

        /// <summary>
        /// A new entity is a 70 by 40 box that is not selected; its name and position keep their
        /// default values until they are set.
        /// </summary>
        public Entity()
        {
            this.Selected = false;
            this.ArrAttribute = new Attribute[30];
            this.Width = 70;
            this.Height = 40;

        }

        /// <summary>
        /// Stores the caller's array reference, so later changes made through either reference are
        /// seen by both, and the new array's length limits the valid indexes.
        /// </summary>
        public void SetArrAttribute(Attribute[] z) { this.ArrAttribute = z; }
        public void SetAttribute(Attribute z, int index) { ArrAttribute[index] = z; }
        public Attribute[] GetArrAttribute() { return this.ArrAttribute; }
        public Attribute GetAttribute(int index) { return this.ArrAttribute[index]; }
        public void SetAttributeNumber(int x) { this.AttributeNumber = x; }
        /// <summary>
        /// Moves an attribute that already exists, so the slot must not be null.
        /// </summary>
        public void SetAttributeX(float x, int index) { this.ArrAttribute[index].SetX(x); }
        public void SetAttributeY(float y, int index) { this.ArrAttribute[index].SetY(y); }
        public void SetName(string N) { this.Name = N; }
        public string GetName() { return this.Name; }
        public void SetPosition(float X, float Y) { this.X = X; this.Y = Y; }
        public float GetX() { return this.X; }
        public float GetY() { return this.Y; }
        public int GetAttributeNumber() { return this.AttributeNumber; }
        public float Getwidth() { return this.Width; }
        public void Setwidth(float W) { this.Width = W; }
        public void SetHeight(float H) { this.Height = H; }
        public float GetHeight() { return this.Height; }
        public void SetSelected(bool S) { this.Selected = S; }
        public bool GetSelected() { return this.Selected; }
        /// <summary>
        /// Returns the stored flag rather than the runtime type, and it hides object.GetType for
        /// any call made through an Entity reference.
        /// </summary>
        public bool GetType() { return Type; }
        public void SetType(bool T) { Type = T; }

    }

    public class ERD_Control
    {
        /// <summary>
        /// Static, so every ERD_Control instance shares it; it is the index of the current relation
        /// slot, or -1 when Generateno finds no free slot.
        /// </summary>
        public static int norelation = 0;
        public static int noentity = 0;
        /// <summary>
        /// check records the centre of the from entity here on the first click, and with secondx
        /// and secondy this gives the midpoint of the new relation.
        /// </summary>
        private float firstx;
        private float firsty;
        private float secondx;
        private float secondy;

        /// <summary>
        /// Both arrays have 50 slots and null marks an empty one; several loops below look at only
        /// the first 20 or 30 entity slots.
        /// </summary>
        private Relation[] rel = new Relation[50];
        private Entity[] ent = new Entity[50];
        /// <summary>
        /// These two entities are what Assign_keys receives, and the flags show which ends have
        /// been picked during the current two-click sequence.
        /// </summary>
        private Entity efrom = new Entity();
        private bool efromflag = false;
        private bool etoflag = false;
        private Entity eto = new Entity();



        public ERD_Control() { }

        
        public Relation getrelation(int i) { return rel[i]; }
        public Entity getentity(int i) { return ent[i]; }

        
        /// <summary>
        /// Status 1 targets the current entity slot and status 2 the current relation slot; any
        /// other value does nothing.
        /// </summary>
        public void set_name(string name, int status) { if (status == 1) { ent[noentity].SetName(name); } if (status == 2) { rel[norelation].set_name(name); } }

        public void set_etype(bool type, int status) { if (status == 1) { ent[noentity].SetType(type); } }

        
        
        public void set_type(string type, int status) { if (status == 2) { rel[norelation].set_type(type); } }

        
       
        /// <summary>
        /// Writes to the current relation slot with no status check, so that slot must be filled.
        /// </summary>
        public void set_entityfrom(string e) { rel[norelation].set_entityfrom(e); }

        
       
        public void set_entityto(string e) { rel[norelation].set_entityto(e); }

        
        
        public void set_onupdate(string s) { rel[norelation].set_onupdate(s); }

        
        
        public void set_ondelete(string s) { rel[norelation].set_ondeleted(s); }

        /// <summary>
        /// Status 4 moves attribute attindex of entity index, status 2 moves relation index, and
        /// any other value is ignored.
        /// </summary>
        public void set_x(float a, int status, int index, int attindex) { if (status == 4) { ent[index].SetAttributeX(a, attindex); } if (status == 2) rel[index].set_x(a); }

        
        
        public void set_y(float a, int status, int index, int attindex) { if (status ==4) { ent[index].SetAttributeY(a, attindex); } if (status == 2) rel[index].set_y(a); }

        
        /// <summary>
        /// Sets each counter to the first null slot, scanning entities 0 to 19 and relations 0 to
        /// 49, and leaves it at -1 if every scanned slot is filled. Pushing i past the bound stops
        /// the loop at the first hit; for example, entities in slots 0, 1 and 3 give noentity 2.
        /// </summary>
        public void Generateno()
        {
            noentity = -1;
            for (int i = 0; i < 20; i++)
                if (getentity(i) == null)
                { noentity = i; i = 30; }
            norelation = -1;
            for (int i = 0; i < 50; i++)
                if (getrelation(i) == null)
                { norelation = i; i = 50; }

        }

       
        public void setposition(float x, float y, int index)
        {
            ent[index].SetPosition(x, y);
        }

       
       
        public void set_selected(bool b, int status, int index)
        {
            if (status == 1) ent[index].SetSelected(b);
            if (status == 2) rel[index].set_selected(b);
        }

      
      
      
      
        public void set_attribute(Attribute[] att){ ent[noentity].SetArrAttribute(att);}

        public Attribute[] get_attribute() { return ent[noentity].GetArrAttribute(); }

       
        
       
      
      
        public void setrelation(Relation r, int index) { rel[index] = r; }

       
      
        
        public void setentity(Entity e, int index) { ent[index] = e; }

        
       
      
    
        
        public void setattribute(Attribute e, int index,int entindex) { ent[entindex].SetAttribute(e, index); }

        
      
      
      
      
        /// <summary>
        /// Returns null for any status other than 1 or 2.
        /// </summary>
        public string get_name(int i, int status) { if (status == 1) { return ent[i].GetName(); } else { if (status == 2) { return rel[i].get_name(); } else return null; } }

      
       
      
      
        /// <summary>
        /// The status argument is ignored here and in the getters below, which always read relation
        /// i.
        /// </summary>
        public string get_type(int i, int status) { return rel[i].get_type(); }

        
        public string get_entityfrom(int i, int status) { return rel[i].get_entityfrom(); }

        
        /// <summary>
        /// Returns the first entity in slots 0 to 19 whose name equals the relation's from name,
        /// compared by content because C# string == compares values. It returns null if the
        /// relation slot is empty or no name matches.
        /// </summary>
        public Entity get_entityf(int i)
        {
            for (int j = 0; j < 20;j++)
                if (rel[i] != null && ent[j] !=null && rel[i].get_entityfrom() == ent[j].GetName())
                    return (ent[j]);
            return null;
        }

        
        public Entity get_entityt(int i)
        {
            for (int j = 0; j < 20; j++)
                if (rel[i] != null && ent[j] != null && rel[i].get_entityto() == ent[j].GetName())
                    return (ent[j]);
            return null;
        }

        
        
        public int get_entityn()
        {
            int count = 0;
            for (int i = 0; i < 20; i++)
                if (ent[i] != null)
                    count++;
            return count;
        }

        
        /// <summary>
        /// Stores e only while relation i exists; the index picks nothing else, and e waits for the
        /// next Assign_keys.
        /// </summary>
        public void set_entityf(int i, Entity e) {  if (rel[i] != null) { efrom = e; } }

       
        public void set_entityt(int i, Entity e) {  if (rel[i] != null) eto = e; }

       
        public string get_entityto(int i, int status) { return rel[i].get_entityto(); }

        
        public string get_onupdate(int i, int status) { return rel[i].get_onupdate(); }

      
        
        public string get_ondeleted(int i, int status) { return rel[i].get_ondeleted(); }

       
       
       
        public float get_x(int i, int status) { return rel[i].get_x(); }

      
     
      
        public float get_y(int i, int status) { return rel[i].get_y(); }

        
        /// <summary>
        /// Returns the first relation whose box contains the point, edges included, with the box
        /// centred on x and y, get_width across and get_length down; it returns -1 if there is
        /// none. For example, a relation at (200,100) with width 80 and length 40 matches x from
        /// 160 to 240 and y from 80 to 120. Math.Abs leaves each edge unchanged while the edge is
        /// not negative.
        /// </summary>
        public int Modifycheck(float relationx, float relationy)
        {
            for (int i = 0; i < 50; i++)
            {
                if (rel[i] != null)
                    if (relationx <= Math.Abs(rel[i].get_width() / 2f + rel[i].get_x()) && relationx >= Math.Abs(rel[i].get_x() - rel[i].get_width() / 2))
                        if (relationy <= Math.Abs(rel[i].get_length() / 2 + rel[i].get_y()) && relationy >= Math.Abs(rel[i].get_y() - rel[i].get_length() / 2))
                           return i;
            }


            

            return -1;

        }

        
        /// <summary>
        /// Uses the same test on entity slots 0 to 29, so a default 70 by 40 entity at (100,100)
        /// matches x from 65 to 135 and y from 80 to 120.
        /// </summary>
        public int Modifyentcheck(float entityx, float entityy)
        {
            for (int i = 0; i < 30; i++)
            {
                if (ent[i] != null)
                    if (entityx <= Math.Abs(ent[i].Getwidth() / 2f + ent[i].GetX()) && entityx >= Math.Abs(ent[i].GetX() - ent[i].Getwidth() / 2))
                        if (entityy <= Math.Abs(ent[i].GetHeight() / 2 + ent[i].GetY()) && entityy >= Math.Abs(ent[i].GetY() - ent[i].GetHeight() / 2))
                            return i;
            }
                               
            return -1;
        }
   
      /// <summary>
      /// Checks attribute slots 0 to 14 of each entity and returns the index of the entity that
      /// owns the first attribute hit, not the attribute's own index, or -1 if there is no hit.
      /// </summary>
      public int Modifyattcheck(float attributex, float attributey)
        {
            for (int i = 0; i < 30; i++)
            {
                if (ent[i] != null)
                    for (int u = 0; u < 15; u++)
                        if (ent[i].GetAttribute(u) != null)
                            if (attributex <= Math.Abs(ent[i].GetAttribute(u).GetWidth() / 2f + ent[i].GetAttribute(u).GetX()) && attributex >= Math.Abs(ent[i].GetAttribute(u).GetX() - ent[i].GetAttribute(u).GetWidth() / 2))
                                if (attributey <= Math.Abs(ent[i].GetAttribute(u).GetHeight() / 2 + ent[i].GetAttribute(u).GetY()) && attributey >= Math.Abs(ent[i].GetAttribute(u).GetY() - ent[i].GetAttribute(u).GetHeight() / 2))
                                    if(u!=-1)
                                    return i;
                                    else return u;
            }
            
            return -1;
        }

      
        
        public void Modify(string name, string ondelete, string onupdate, int id)
        {
            rel[id].Modify_relation(name, ondelete, onupdate);
        }

        
        public void SetType(bool b, int index) { ent[index].SetType(b); }

      
        /// <summary>
        /// Uses efrom and eto as they were last set by check or by set_entityf and set_entityt.
        /// </summary>
        public void Assign_keys(int i) { rel[i].Assign_keys(this.efrom, this.eto); }

        
        /// <summary>
        /// Spaces the entity's attributes evenly on a circle of radius 100 around its centre,
        /// starting straight above it and turning clockwise on screen, where y grows downward. The
        /// step is 2π divided by the number of filled slots, and empty slots don't move the angle;
        /// for example, 4 attributes around (200,200) land at about (200,100), (300,200), (200,300)
        /// and (100,200). With no attributes the 90 is never used.
        /// </summary>
        public void equallyrounded(int selindex)
        {
            int number = 0;
            for (int i = 0; i < 15; i++)
                if (getentity(selindex) != null && getentity(selindex).GetAttribute(i) != null)
                    number++;
            double angle = 90;
            if (number != 0)
            {
                angle = 2 * Math.PI / number;
            }
            float counter = 0;
            for (int i = 0; i < 15; i++)
                if (getentity(selindex) != null &&  getentity(selindex).GetAttribute(i) != null)
                {
                    set_x(getentity(selindex).GetX() + 100 * (float)(Math.Sin(counter)), 4, selindex, i);
                    set_y(getentity(selindex).GetY() - 100 * (float)(Math.Cos(counter)), 4, selindex, i);
                    counter += (float)angle;
                }
        }

      public void fill_attribute(Attribute[] atr)
        {
            ent[noentity].SetArrAttribute(atr);
        }

      
      
        
        /// <summary>
        /// Drops every entity and relation by replacing both arrays, and leaves the static counters
        /// as they were.
        /// </summary>
        public void New()
        {
            ent = null;
            rel = null;
            ent = new Entity[50];
            rel = new Relation[50];
        }

       
       
        
        public void ConvertSQLc(String FilePath)
        {           
           Converter converter = new Converter();
           converter.ConvertSQL(ent, rel, FilePath);
        }

       
      
        
      
        public void ConvertEDBc(String FilePath)
        {
            Converter converter = new Converter();
            converter.ConvertEDB(ent,rel, FilePath);
        }

      
        /// <summary>
        /// Converter gets the current arrays, and since it cannot replace the fields, anything it
        /// loads must go into those arrays; its int result is returned unchanged.
        /// </summary>
        public int LoadEDBc(String FilePath)
        {
            Converter converter = new Converter();
            return converter.LoadEDB(ent, rel, FilePath);
        }

       
        public int ImportSQL(String FilePath)
        {
            Converter converter = new Converter();
            return converter.LoadSQL(ent, rel, FilePath);
        }

      
        /// <summary>
        /// Puts the entities in slots 0 to 19 on a grid inside rect, rings their attributes, then
        /// centres each relation between its two ends, so every relation's from and to names must
        /// match existing entities.
        /// </summary>
        public void AutoDistribute(System.Drawing.Rectangle rect)
        {
            int entitycount = 0;
            for (int i = 0; i < 20; i++)
            {
                if (ent[i] != null)
                {
                    entitycount++;
                }
            }
            int relationcount = 0;
            for (int i = 0; i < 50; i++)
            {
                if (rel[i] != null)
                {
                    relationcount++;
                }
            }
            // With 5 entities, right is 3 and above is 2; in an 800 by 600 rect at the origin,
            // stepx is 800/2 - 100 = 300 and stepy is 600/3 = 200.
            double right = Math.Ceiling(Math.Sqrt(entitycount));
            double above = Math.Truncate(Math.Sqrt(entitycount));
            double stepx = (rect.Width / above) - 100;
            double stepy = (rect.Height / right);
            int counter = 0;
            int counter2 = 0;
            for (int i = 0; i < 20; i++)
            {
                if (ent[i] != null)
                {
                    // stepy spaces the columns along x and stepx spaces the rows along y; in the
                    // example above, the first entity lands at (85,90) and the fifth at (85,390).
                    float x = (float)(counter2 * stepy + rect.Location.X + 50 + ent[i].Getwidth() / 2);
                    float y = (float)(counter * stepx + rect.Location.Y + 70 + ent[i].GetHeight() / 2);
                    ent[i].SetPosition(x, y);
                    equallyrounded(i);
                    counter2++;
                    // counter2 wraps only when it reaches right + 1, so each row holds one more
                    // entity than right, which is 4 in the example.
                    if (counter2 == right + 1)
                    {
                        counter2 = 0;
                        counter++;
                    }
                }
            }
            for (int i = 0; i < 50; i++)
            {
                if (rel[i] != null)
                {
                    Entity first = get_entityf(i);
                    Entity second = get_entityt(i);
                    rel[i].set_x((first.GetX() + second.GetX()) / 2);
                    rel[i].set_y((first.GetY() + second.GetY()) / 2);
                }
            }
        }

       
        
       

       
        
        public void setattrnum(int num, int index) { ent[index].SetAttributeNumber(num); }
        
       
        
        /// <summary>
        /// Called once per click while drawing a relation, with counter 1 for the first click and 2
        /// for the second; it looks for an entity under the point in slots 0 to 29 and needs the
        /// current relation slot to be filled. A hit on the first click records the from end and
        /// returns true at once, and the second click records the to end.
        /// </summary>
        public bool check(int counter, float mouse_positionx, float mouse_positiony)
        {

            for (int i = 0; i < 30; i++)
            {
                if (ent[i] != null && rel[ERD_Control.norelation] != null)
                {
                    float rightw = Math.Abs((ent[i].Getwidth() / 2f + ent[i].GetX()));
                    float leftw = Math.Abs((ent[i].GetX() - ent[i].Getwidth() / 2));
                    if (mouse_positionx <= rightw && mouse_positionx >= leftw)
                    {
                        float bottom = Math.Abs(ent[i].GetHeight() / 2f + ent[i].GetY());
                        float top = Math.Abs(ent[i].GetY() - ent[i].GetHeight() / 2f);
                        if (mouse_positiony >= top && mouse_positiony <= bottom)
                        {
                            if (counter == 1)
                            {
                                rel[ERD_Control.norelation].set_entityfrom(ent[i].GetName());
                                this.efrom = this.getentity(i);
                                firstx = ent[i].GetX();
                                firsty = ent[i].GetY();
                                efromflag = true;
                                return true;
                            }
                            else if (counter == 2)
                            {
                                rel[ERD_Control.norelation].set_entityto(ent[i].GetName());
                                this.eto = this.getentity(i);
                                secondx = ent[i].GetX();
                                secondy = ent[i].GetY();
                                etoflag = true;
                                break;
                            }
                        }
                    }
                }
            }
           
            // The flags last across calls, so a second click that misses returns false but keeps
            // the from end, and a later second click can still complete the relation; completing
            // it clears both flags.
            if (efromflag && etoflag)
            {
                this.rel[ERD_Control.norelation].set_x((firstx + secondx) / 2f);
                this.rel[ERD_Control.norelation].set_y((firsty + secondy) / 2f);
                Assign_keys(ERD_Control.norelation);
                efromflag = false; etoflag = false;
                return true;
            }
            else
                return false;
        }
       
       
       
       
        /// <summary>
        /// Clears the current relation slot and returns -1 when both its ends name the same entity,
        /// or when another relation already joins the same two entities in either direction;
        /// otherwise it returns 0. For example, an existing A to B relation makes a new B to A
        /// relation fail.
        /// </summary>
        public int checkrelationrepetion()
        {
   
            if (rel[norelation] != null)
                if (rel[norelation].get_entityfrom() == rel[norelation].get_entityto())
                {
                    rel[ERD_Control.norelation] = null;
                    return -1;
                }
            for (int i = 0; i < 50; i++)
                if ( rel[i] != null && i != ERD_Control.norelation)
                    if (rel[ERD_Control.norelation] != null)
                        if ((rel[i].get_entityfrom() == rel[ERD_Control.norelation].get_entityfrom() && rel[ERD_Control.norelation].get_entityto() == rel[i].get_entityto()) || (rel[i].get_entityfrom() == rel[ERD_Control.norelation].get_entityto() && rel[ERD_Control.norelation].get_entityfrom() == rel[i].get_entityto()))
                        {
                            rel[ERD_Control.norelation] = null;
                            return -1;
                        }
            return 0;
        }
        }
    }
