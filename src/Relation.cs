/*
 * Holds one relationship in the diagram: its name, its type, the names of the two entities it
 * links, its ON UPDATE and ON DELETE actions, and its drawn position, size and selection state.
 * Its members are plain get/set pairs except Assign_keys, which copies primary keys between the
 * two linked entities' attribute arrays as foreign keys.
 */
using System;

namespace EasyDB
{
    public class Relation
    {
        private String Name; //Relationship Name
        /// <summary>
        /// Compared by Converter and Assign_keys against "1to1", "1toN" and "NtoN".
        /// </summary>
        private String Type;
        /// <summary>
        /// Entities are linked by name, not by reference; lookups compare these strings with entity
        /// names.
        /// </summary>
        private String Entity_from;
        private String Entity_to;
        private String On_update;
        private String On_delete;
        private float x;
        private float y;// For Drawing
        /// <summary>
        /// length is the drawn height; ConvertEDB saves it in the height position.
        /// </summary>
        private float length;
        private float width;
        private Boolean selected;
        
        /// <summary>
        /// A new relation starts unselected, 70 wide and 60 long.
        /// </summary>
        public Relation()
        {
            this.selected = false;
            this.length = 60;
            this.width = 70;
        }

        public void set_name(String name) { this.Name = name; }
        public void set_type(String type) { this.Type = type; }
        public void set_entityfrom(String e) { this.Entity_from = e; }
        public void set_entityto(String e) { this.Entity_to = e; }
        public void set_onupdate(String s) { this.On_update = s; }
        public void set_ondeleted(String s) { this.On_delete = s; }
        public void set_x(float a) { this.x = a; }
        public void set_y(float a) { this.y = a; }
        public void set_length(float f) { this.length = f; }
        public void set_width(float f) { this.width = f; }
        public void set_selected(Boolean b) { this.selected = b; }

        

        public String get_type() { return this.Type; }
        public String get_name() { return this.Name; }
        public String get_entityfrom() { return this.Entity_from; }
        public String get_entityto() { return this.Entity_to; }
        public String get_onupdate() { return this.On_update; }
        public String get_ondeleted() { return this.On_delete; }
        public float get_x() { return this.x; }
        public float get_y() { return this.y; }
        public float get_length() { return this.length; }
        public float get_width() { return this.width; }
        public Boolean get_selected() { return this.selected; }

        /// <summary>
        /// A null name falls back to "relation"; both actions are stored as given, including null.
        /// </summary>
        public void Modify_relation( String name, String ondelete, String onupdate)
        {

            if (name != null)
                this.set_name(name);
            else
                this.set_name("relation");

            this.set_ondeleted(ondelete);
            this.set_onupdate(onupdate);
        }

        /// <summary>
        /// For 1to1 and 1toN relations, copies each primary key in efrom's slots 0–14 into eto's
        /// slots 15–28, named efrom_column, reusing a slot that is empty or already came from
        /// efrom; e.g. Dept with key id gives Emp slot 15 "Dept_id". k tracks the next slot to
        /// fill. If nothing was copied, eto's keys go into efrom instead, as keys that are both
        /// primary and foreign. Both arrays are then written back to their entities.
        /// </summary>
        public void Assign_keys(Entity efrom, Entity eto)
        {
            int Pindex = 15;
            int Nindex = 15;
            int k = 0;
            Attribute[] Parray = efrom.GetArrAttribute();
            Attribute[] Narray = eto.GetArrAttribute();
            
            if (this.get_type()=="1to1" || this.get_type()=="1toN") 
            { 
            for (int i=0;i<15;i++)
            {
                if(Parray[i]!=null && Parray[i].IsPK())
                {
                    if (Pindex > 29)
                        break;
                    // Each search starts just after the last filled slot, so the copied keys stay
                    // packed in order.
                    Pindex = 15 + k;
                    while (Pindex<29)
                    {
                        if ( Pindex < 29 && Narray[Pindex]==null || (Narray[Pindex] != null && Narray[Pindex].GetParentEntity() == efrom.GetName()))
                        {
                            Narray[Pindex] = new Attribute();
                            Narray[Pindex].SetName(efrom.GetName() + "_" + Parray[i].GetName());
                            Narray[Pindex].SetParentEntity(efrom.GetName());
                            Narray[Pindex].SetType(Parray[i].GetType());
                            Narray[Pindex].SetAllowNULL(Parray[i].IsAllowNULL());
                            Narray[Pindex].SetFK(true);
                            Narray[Pindex].SetPK(eto.GetType());
                            k = Pindex - 15;
                            k++;
                            break;
                        }
                        Pindex++;
                    }
                }
            }

            // Clears efrom-derived keys beyond those just written, so older copies past the
            // current keys do not remain.
            for (int i = 15+k; i < 30; i++)
            {
                if (Narray[i] != null)
                {
                    if (efrom.GetName()==Narray[i].GetParentEntity())
                    {
                        Narray[i] = null;

                    }
                }

            }
            }

            // Reverse direction, only when no key of efrom was copied, for example when efrom has
            // no primary key.
            if (k == 0 && (this.get_type() == "1to1" || this.get_type() == "1toN")) 
            {
                for (int i = 0; i < 15; i++)
                {
                    if (Narray[i] != null && Narray[i].IsPK())
                    {
                        if (Nindex > 29)
                            break;
                        Nindex = 15 + k;
                        while (Nindex<29)
                        {
                            if ( Nindex < 29 && Parray[Nindex]==null || (Parray[Nindex] != null && Parray[Nindex].GetParentEntity() == eto.GetName()))
                            {
                                Parray[Nindex] = new Attribute();
                                Parray[Nindex].SetName(eto.GetName() + "_" + Narray[i].GetName());
                                Parray[Nindex].SetParentEntity(eto.GetName());
                                Parray[Nindex].SetType(Narray[i].GetType());
                                Parray[Nindex].SetAllowNULL(Narray[i].IsAllowNULL());
                                Parray[Nindex].SetFK(true);
                                Parray[Nindex].SetPK(true);
                                k = Nindex - 15;
                                k++;
                                break;
                            }
                            Nindex++; 
                        }
                    }

                    // Runs after each scanned slot of eto, clearing foreign keys from eto that lie
                    // beyond slot 15+k in efrom.
                    for (int j = 15+k; j < 30; j++)
                    {
                        if (Parray[j] != null)
                        {
                            if (eto.GetName() == Parray[j].GetParentEntity())
                            {
                                Parray[j] = null;

                            }
                        }

                    }
                }
                
            }
            eto.SetArrAttribute(Narray);
            efrom.SetArrAttribute(Parray);


        }
        	
    }
}
