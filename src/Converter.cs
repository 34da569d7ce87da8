/*
 * Converts an in-memory diagram of entities and relations to and from two text forms: SQL CREATE
 * TABLE scripts and a space-separated diagram file. Each of the four methods takes the caller's
 * Entity and Relation arrays and a file path. The save methods read those arrays, and the load
 * methods fill them from index 0. Attribute arrays have 30 slots, with foreign keys kept in slots
 * 15 and up, a layout that LoadEDB and LoadSQL rebuild on load. ConvertSQL also writes generated
 * junction tables into entity slots 20–49 of the caller's array, and LoadSQL expects the exact
 * line layout that ConvertSQL writes.
 */
using System;

using System.IO;

namespace EasyDB
{
    class Converter
    {
        public Converter()
        {

        }

        /// <summary>
        /// Writes one CREATE TABLE statement for each non-null entity in slots 0–49, after first
        /// building a junction table for each NtoN relation. Both arrays must have at least 50
        /// slots, and the target file is created or overwritten.
        /// </summary>
        public void ConvertSQL(Entity[] EntityArray, Relation[] RelationArray, String FilePath)
        {

            FileStream LogFS = new FileStream(FilePath, FileMode.Create, FileAccess.ReadWrite); //Open file write
            StreamWriter LogSW = new StreamWriter(LogFS);
            int k = 0, i;
            int n;
            // Junction tables collect here in relation order and are then copied into EntityArray
            // slots 20–49, so every one of those slots is overwritten, with null where there are
            // fewer than 30 junction tables.
            Entity[] NentityArray = new Entity[50];

            for (int j = 0; j < 50; j++)
            {
                if (RelationArray[j] != null)
                    if (RelationArray[j].get_type() == "NtoN")
                    {
                        NentityArray[k] = new Entity();
                        // The junction table's name joins the two entity names, e.g. a relation
                        // from A to B gives table AB.
                        NentityArray[k].SetName(RelationArray[j].get_entityfrom() + RelationArray[j].get_entityto());
                        Attribute[] Natt = new Attribute[30];
                        int n2 = 0;
                        // Copies every primary key of the 'from' entity; only entity slots 0–19
                        // are searched.
                        for (i = 0; i < 20; i++)
                        {
                            if (EntityArray[i] != null && RelationArray[j].get_entityfrom() == EntityArray[i].GetName())
                            {
                                Attribute[] temp = EntityArray[i].GetArrAttribute();
                                for (int m = 0; m <= EntityArray[i].GetAttributeNumber() - 1; m++)
                                {
                                    if (temp[m] != null && temp[m].IsPK())
                                    {

                                        Natt[n2] = new Attribute();
                                        // Each copied key becomes both a primary and a foreign key
                                        // named Entity_column, e.g. A_id, and keeps its source
                                        // entity for the REFERENCES clause.
                                        Natt[n2].SetName(EntityArray[i].GetName() + "_" + temp[m].GetName());
                                        Natt[n2].SetType(temp[m].GetType());
                                        Natt[n2].SetFK(true);
                                        Natt[n2].SetPK(true);
                                        Natt[n2].SetParentEntity(EntityArray[i].GetName());
                                        n2++;
                                    }

                                }
                            }

                        }
                        // The 'to' entity's keys follow in the same array, so the junction table's
                        // composite key covers both sides.
                        for (i = 0; i < 20; i++)
                        {
                            if (EntityArray[i] != null && RelationArray[j].get_entityto() == EntityArray[i].GetName())
                            {
                                Attribute[] temp = EntityArray[i].GetArrAttribute();
                                for (int m = 0; m <= EntityArray[i].GetAttributeNumber() - 1; m++)
                                {
                                    if (temp[m] != null && temp[m].IsPK())
                                    {

                                        Natt[n2] = new Attribute();
                                        Natt[n2].SetName(EntityArray[i].GetName() + "_" + temp[m].GetName());
                                        Natt[n2].SetType(temp[m].GetType());
                                        Natt[n2].SetFK(true);
                                        Natt[n2].SetPK(true);
                                        Natt[n2].SetParentEntity(EntityArray[i].GetName());
                                        n2++;
                                    }

                                }
                            }
                        }
                        NentityArray[k].SetAttributeNumber(n2);
                        NentityArray[k].SetArrAttribute(Natt);
                        k++;
                    }

            }
            // Relies on EntityArray having 50 slots; the junction tables land after the 20 drawn
            // entities.
            for (int j = 20; j < 50; j++)
                EntityArray[j] = NentityArray[j - 20];
            for (i = 0; i < 50; i++)
            {
                if (EntityArray[i] != null)
                {
                    // Two blank lines go before each table; LoadSQL skips exactly two lines before
                    // the first CREATE line and after each closing line.
                    LogSW.WriteLine(" ");
                    LogSW.WriteLine(" ");

                    // This line is ended by the first WriteLine(comma) below, which adds no comma.
                    LogSW.Write("CREATE TABLE " + EntityArray[i].GetName() + "(");
                    String comma = ""; // each item ends its line with the comma the next item writes, so the last has none
                    // n is the last slot index, so every loop below scans slots 0..n and skips
                    // nulls; the loaders set the attribute number to the full 30 slots.
                    n = EntityArray[i].GetAttributeNumber(); n--;
                    Attribute[] arra = EntityArray[i].GetArrAttribute();
                    for (int j = 0; j <= n; j++)
                    {
                        if (arra[j] != null)
                        {
                            LogSW.WriteLine(comma); comma = ",";
                            LogSW.Write(arra[j].GetName());
                            LogSW.Write(" ");
                            LogSW.Write(arra[j].GetType());
                            if (!arra[j].IsAllowNULL()) { LogSW.Write(" NOT NULL"); }
                        }
                    }
                    String keys = ""; // a composite key is one clause
                    for (int j = 0; j <= n; j++)
                    {
                        if (arra[j] != null)
                        {
                            if (arra[j].IsPK())
                                keys = keys + ", " + arra[j].GetName();
                        }
                    }
                    // keys starts with ', ', which Substring(2) drops: columns a and b build ', a,
                    // b' and then write PRIMARY KEY(a, b).
                    if (keys != "")
                    {
                        LogSW.WriteLine(comma); comma = ",";
                        LogSW.Write("PRIMARY KEY(" + keys.Substring(2) + ")");
                    }
                    for (int j = 0; j <= n; j++)
                    {
                        if (arra[j] != null)
                        {
                            if (arra[j].IsFK())
                            {
                                if (arra[j] != null)
                                {
                                    LogSW.WriteLine(comma); comma = ",";
                                    // REFERENCES names only the parent table, with no column list.
                                    LogSW.Write("FOREIGN KEY("+arra[j].GetName()+") REFERENCES "+arra[j].GetParentEntity());
                                    // Adds an ON DELETE … ON UPDATE … line for each non-NtoN
                                    // relation drawn from the parent to this table; LoadSQL
                                    // applies such a line to the relation it built from the
                                    // foreign key just above.
                                    for (int k2 = 0; k2 < 50; k2++)
                                    {
                                        if (RelationArray[k2] != null)
                                        {
                                            if (RelationArray[k2].get_entityto() == EntityArray[i].GetName())
                                                if (RelationArray[k2].get_entityfrom() == arra[j].GetParentEntity())
                                                    if (RelationArray[k2].get_type() != "NtoN")
                                                        LogSW.Write(LogSW.NewLine + "ON DELETE " + RelationArray[k2].get_ondeleted() + " ON UPDATE " + RelationArray[k2].get_onupdate());
                                        }
                                    }
                                }

                            }
                        }
                    }
                    // Ends the last item line, then writes the closing line, which LoadSQL
                    // recognises by the ';' it splits into.
                    LogSW.WriteLine();
                    LogSW.WriteLine("); ");
                }
            }
            // Closing the writer flushes the buffered text into the file.
            LogSW.Close(); LogFS.Close();



        }


        /// <summary>
        /// Saves the diagram in the format LoadEDB reads: StartEntities; for each entity in slots
        /// 0–19, a header line and then its attribute lines; StartRelations; one line for each
        /// relation in slots 0–49; and endrelations. Fields are separated by spaces, so names and
        /// types must contain none.
        /// </summary>
        public void ConvertEDB(Entity[] EntityArray, Relation[] RelationArray, String FilePath)
        {
            FileStream LogFS = new FileStream(FilePath, FileMode.Create, FileAccess.ReadWrite); //Open file write
            StreamWriter LogSW = new StreamWriter(LogFS);

            LogSW.WriteLine("StartEntities");
            for (int i = 0; i < 20; i++)
            {
                if (EntityArray[i] != null)
                {
                    int attnum = 0;
                    Attribute[] att = EntityArray[i].GetArrAttribute();

                    // Counts only non-null slots, so the header tells LoadEDB how many attribute
                    // lines follow.
                    for (int j = 0; j < 30; j++)
                    {
                        if (att[j] != null)
                            attnum++;
                    }
                    float x = EntityArray[i].GetX();
                    float y = EntityArray[i].GetY();
                    float width = EntityArray[i].Getwidth();
                    float height = EntityArray[i].GetHeight();

                    // Header fields are name, attribute count, x, y, width and height; the numbers
                    // use current-culture formatting, and float.Parse in LoadEDB uses the same
                    // culture.
                    LogSW.WriteLine(EntityArray[i].GetName() + " {0} {1} {2} {3} {4} ", attnum, x, y,width,height);

                    for (int j = 0; j < 30; j++)
                    {
                        if (att[j] != null)
                        {
                            int pk = 0, fk = 0, all = 0;

                            x = att[j].GetX();
                            y = att[j].GetY();
                            width = att[j].GetWidth();
                            height = att[j].GetHeight();

                            // Each flag is written as 1 or 0.
                            if (att[j].IsPK()) pk = 1;
                            if (att[j].IsFK()) fk = 1;
                            if (att[j].IsAllowNULL()) all = 1;

                            // Attribute fields are name, type, pk, fk, allow-null, x, y, width,
                            // height and parent entity, which LoadEDB reads as fields 0 to 9.
                            LogSW.WriteLine(att[j].GetName() + " " +att[j].GetType() + " {0} {1} {2} {3} {4} {5} {6} " + att[j].GetParentEntity(), pk,fk,all,x,y,width,height); 

                        }

                    }
                }
            }
            LogSW.WriteLine("StartRelations");
            for (int i = 0; i < 50; i++)
            {
                                if (RelationArray[i] != null)
                                {
                                    float x = RelationArray[i].get_x();
                                    float y = RelationArray[i].get_y();
                                    float width = RelationArray[i].get_width();
                                    // The relation's length is saved in the height position.
                                    float height = RelationArray[i].get_length();
                                  

                                    // Relation fields are name, type, from, to, on-update,
                                    // on-delete, x, y, width and length, which is the order
                                    // LoadEDB reads.
                                    LogSW.WriteLine(RelationArray[i].get_name() + " " + RelationArray[i].get_type() + " " + RelationArray[i].get_entityfrom() + " " + RelationArray[i].get_entityto() + " " + RelationArray[i].get_onupdate() + " " + RelationArray[i].get_ondeleted() + " {0} {1} {2} {3} ", x,y,width,height);
                                }

                            }
            LogSW.WriteLine("endrelations");


            LogSW.Close(); LogFS.Close();

        }

        /// <summary>
        /// Fills EntityArray and RelationArray from index 0 with a file written by ConvertEDB.
        /// Returns 1 on success, -2 if the file cannot be opened, and -1 if the first line is not
        /// StartEntities or any later line fails to parse. Because of OpenOrCreate, a missing file
        /// is created empty, and the empty first line then fails the header check with -1.
        /// </summary>
        public int LoadEDB(Entity[] EntityArray, Relation[] RelationArray, String FilePath)
        {
            String separator = " ";
            char[] Separator = separator.ToCharArray();
            String[] Parts = null;
            FileStream LogFS;

            try
            {
                LogFS = new FileStream(FilePath, FileMode.OpenOrCreate, FileAccess.ReadWrite); //Open file write
            }
            catch
            {
                return -2;
            }

            StreamReader LoadSR = new StreamReader(LogFS);

            String line;
            line = LoadSR.ReadLine();

            if (line != "StartEntities")
            {
                return -1;
            }

            int counter = 0;     

            while (true)
            {
                // Each line up to StartRelations is an entity header; if that marker never
                // appears, ReadLine returns null, Split throws inside the try, and the method
                // returns -1.
                line = LoadSR.ReadLine(); 
                if (line == "StartRelations")
                    break;
                 
                EntityArray[counter] = new Entity();
                
                try
                {

                         Parts = line.Split(Separator);
                         EntityArray[counter].SetName(Parts[0]);

                        int attnum = int.Parse(Parts[1]);
                        float x = float.Parse(Parts[2]);
                        float y = float.Parse(Parts[3]);
                        float width = float.Parse(Parts[4]);
                        float height = float.Parse(Parts[5]);


                        // The attribute number is set to the slot count of 30, not to attnum,
                        // because foreign keys sit in slots 15 and up.
                        EntityArray[counter].SetAttributeNumber(30);
                        EntityArray[counter].SetPosition(x, y);
                        EntityArray[counter].Setwidth(width);
                        EntityArray[counter].SetHeight(height);

                        Attribute[] arr = new Attribute[30];
                        for (int j = 0; j <= attnum - 1; j++)
                        {
                            line = LoadSR.ReadLine(); Parts = line.Split(Separator);



                            // Field 3 is the fk flag: a foreign key is stored at slot j+15 and j
                            // is restored once it is filled, e.g. a foreign key read as the third
                            // attribute (j=2) lands in slot 17.
                            int pk = int.Parse(Parts[3]);
                            if (pk == 1) j += 15;
                            arr[j] = new Attribute();

                            arr[j].SetName(Parts[0]);
                            arr[j].SetType(Parts[1]);
                            // pk is reused as a scratch value for each 0/1 flag.
                            pk = int.Parse(Parts[2]);
                            if (pk == 1) arr[j].SetPK(true);
                            else arr[j].SetPK(false);
                            pk = int.Parse(Parts[3]);
                            if (pk == 1) arr[j].SetFK(true);
                            else arr[j].SetFK(false);
                            pk = int.Parse(Parts[4]);
                            if (pk == 1) arr[j].SetAllowNULL(true);
                            else arr[j].SetAllowNULL(false);
                            x = float.Parse(Parts[5]);
                            arr[j].SetX(x);
                            y = float.Parse(Parts[6]);
                            arr[j].SetY(y);
                            width = float.Parse(Parts[7]);
                            arr[j].SetWidth(width);
                            height = float.Parse(Parts[8]);
                            arr[j].SetHeight(height);

                            arr[j].SetParentEntity(Parts[9]);

                            if (arr[j].IsFK()) { j -= 15; }
                        }
                        EntityArray[counter].SetArrAttribute(arr);

                        counter++;
                }
                catch
                {
                    return -1;
                }
            }

           
                // Relation lines are read until endrelations; a missing marker gives a null line
                // whose Split throws, so the method returns -1.
                counter = 0;
                while (true)
                {
                    line = LoadSR.ReadLine();
                    if (line != "endrelations")
                    {
                        RelationArray[counter] = new Relation();
                        try
                        {
                            Parts = line.Split(Separator);

                            RelationArray[counter].set_name(Parts[0]);
                            RelationArray[counter].set_type(Parts[1]);
                            RelationArray[counter].set_entityfrom(Parts[2]);
                            RelationArray[counter].set_entityto(Parts[3]);
                            RelationArray[counter].set_onupdate(Parts[4]);
                            RelationArray[counter].set_ondeleted(Parts[5]);

                            float x = float.Parse(Parts[6]);
                            RelationArray[counter].set_x(x);
                            float y = float.Parse(Parts[7]);
                            RelationArray[counter].set_y(y);
                            float width = float.Parse(Parts[8]);
                            RelationArray[counter].set_width(width);
                            float length = float.Parse(Parts[9]);
                            RelationArray[counter].set_length(length);

                            counter++;

                        }
                        catch
                        {
                            return -1;
                        }
                    }
                    else break;
            }


            LoadSR.Close();
            LogFS.Close();

            return 1;
        }

        /// <summary>
        /// Parses a script in ConvertSQL's layout, filling EntityArray with tables and
        /// RelationArray with one 1to1 relation for each referenced parent. Lines are split on
        /// spaces, parentheses and commas, e.g. 'FOREIGN KEY(c) REFERENCES P' gives FOREIGN, KEY,
        /// c, empty, REFERENCES, P. Returns -1 on any parse exception; otherwise success reflects
        /// the last PRIMARY or FOREIGN column lookup.
        /// </summary>
        public int LoadSQL(Entity[] EntityArray, Relation[] RelationArray, String FilePath)
        {
            int success = 1;
            String separator = " (),";
            char[] Separator = separator.ToCharArray();
            String[] Parts = null;

            FileStream LogFS = new FileStream(FilePath, FileMode.OpenOrCreate, FileAccess.ReadWrite); //Open file write

            StreamReader LoadSR = new StreamReader(LogFS);

            String line;

            // Skips the two blank lines that ConvertSQL writes before the first table.
            LoadSR.ReadLine();  LoadSR.ReadLine();

            line = LoadSR.ReadLine();
            int counter = 0; int flag;
            int relncounter = 0;
            while (line != null)
            {

                Parts = line.Split(Separator);
                try
                {

                
                    // Lines that do not start with CREATE are read past.
                    if (Parts[0] == "CREATE")
                    {
                        EntityArray[counter] = new Entity();
                        // 'CREATE TABLE T(' splits into CREATE, TABLE, T, so Parts[2] is the table
                        // name.
                        EntityArray[counter].SetName(Parts[2]);
                        Attribute[] arrtemp = new Attribute[30];
                        int attnum = 0;

                        while (true)
                        {


                            line = LoadSR.ReadLine();
                            Parts = line.Split(Separator);
                            // The closing '); ' line splits into empty, ';', empty, so Parts[1] is
                            // ';'; the two blank lines after it are skipped, and the next CREATE
                            // line, or null at end of file, is read.
                            if (Parts[1] == ";")
                            {
                                LoadSR.ReadLine();
                                LoadSR.ReadLine();
                                line = LoadSR.ReadLine();
                                break;
                            }

                            // 'PRIMARY KEY(a, b)' splits into PRIMARY, KEY, a, empty, b and
                            // trailing empties; columns start at index 2, and the inner condition
                            // skips the empty entries.
                            if (Parts[0] == "PRIMARY")
                            {
                                for (int p = 2; p < Parts.Length; p++) // each column of a composite key
                                for (int i = 0; i <= attnum - 1 && Parts[p] != ""; i++)
                                {
                                    success = -1;
                                    if (arrtemp[i].GetName() == Parts[p])
                                    {
                                        arrtemp[i].SetPK(true);
                                        success = 1;
                                        break;
                                    }

                                }
                            }
                            else if (Parts[0] == "FOREIGN")
                            {
                                // Marks the named column as a foreign key to Parts[5], and adds a
                                // 1to1 relation from that parent to this table unless an earlier
                                // column of this table already references the same parent.
                                for (int i = 0; i <= attnum - 1; i++)
                                {
                                    flag = 0;
                                    success = -1;
                                    if (arrtemp[i].GetName() == Parts[2])
                                    {
                                        arrtemp[i].SetFK(true);
                                        arrtemp[i].SetParentEntity(Parts[5]);

                                        for (int j = 0; j <= i - 1; j++)
                                        {
                                            if (arrtemp[j].GetParentEntity() == Parts[5])
                                                flag = 1;

                                        }
                                        
                                        if (flag == 0)
                                        {
                                            RelationArray[relncounter] = new Relation();
                                            RelationArray[relncounter].set_entityfrom(arrtemp[i].GetParentEntity());
                                            RelationArray[relncounter].set_entityto(EntityArray[counter].GetName());
                                            RelationArray[relncounter].set_type("1to1");
                                            RelationArray[relncounter].set_name(arrtemp[i].GetParentEntity() + EntityArray[counter].GetName());
                                            relncounter++;

                                        }

                                        success = 1;
                                        break;
                                    }


                                }
                            }
                            else if (Parts[0] == "ON")
                            {
                                // An ON line is applied to the most recently added relation: 'ON
                                // DELETE x ON UPDATE y' puts x at index 2 and y at index 5.
                                RelationArray[relncounter-1].set_ondeleted(Parts[2]);
                                RelationArray[relncounter-1].set_onupdate(Parts[5]);
                            }
                            else
                            {
                                // Any other line is a column, 'name type [NOT NULL]'; a column
                                // without NOT allows NULL.
                                attnum++;
                                arrtemp[attnum - 1] = new Attribute();
                                arrtemp[attnum - 1].SetName(Parts[0]);
                                arrtemp[attnum - 1].SetType(Parts[1]);
                                if (Parts.Length > 2 && Parts[2] == "NOT")
                                {
                                    arrtemp[attnum - 1].SetAllowNULL(false);
                                }
                                else arrtemp[attnum - 1].SetAllowNULL(true);

                            }
                        }

                        EntityArray[counter].SetArrAttribute(arrtemp);
                        EntityArray[counter].SetAttributeNumber(30);
                        counter++;

                    }
                    else line = LoadSR.ReadLine();
                }
                catch
                {
                    return -1;
                }
            }


            // Moves foreign keys from slots 0–14 into slots 15 up in order, giving the layout that
            // Assign_keys and LoadEDB use; e.g. foreign keys in slots 1 and 4 end up in slots 15
            // and 16.
            int fkcounter = 0;
            Attribute[] temp;
            for (int j = 0; j <= counter - 1; j++)
            {
                temp = EntityArray[j].GetArrAttribute();
                fkcounter = 0;
                for (int i = 0; i <= 14; i++)
                {
                    if (temp[i] != null && temp[i].IsFK())
                    {
                        temp[15 +fkcounter] = temp[i];
                        temp[i] = null;
                        fkcounter++;
                    }
                }
            }

            LoadSR.Close();
            LogFS.Close();

            return success;

        }

    }
}
