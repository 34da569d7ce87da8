using System;

namespace EasyDB
{
    public class Attribute
    {
        /// <summary>
        /// Holds the owning entity by name as a string rather than a reference, so it changes only
        /// when SetParentEntity is called again.
        /// </summary>
        private string ParentEntity;
        private string Name;
        private string Type;
        private bool PK;
        private bool FK;
        /// <summary>
        /// The constructor does not set this, so it starts false by the C# field default; Name,
        /// Type and ParentEntity start null.
        /// </summary>
        private bool AllowNULL;
        /// <summary>
        /// Position and size are stored exactly as given: no setter checks ranges, so zero or
        /// negative values are kept.
        /// </summary>
        private float x;
        private float y;
        private float Width;
        private float Height;

        public Attribute()
        {
            // PK and FK already default to false; every new attribute starts 70 wide and 40 high
            // until SetWidth or SetHeight changes it.
            PK = false;
            FK = false;
            Width = 70;
            Height = 40;
        }

        public string GetParentEntity()
        {
            return ParentEntity;
        }
        public void SetParentEntity(string x)
        {
            this.ParentEntity = x;
        }
        public string GetName()
        {
            return Name;
        }
        /// <summary>
        /// This hides object.GetType: through an Attribute reference it returns the stored type
        /// string, but through an object reference the runtime System.Type is returned.
        /// </summary>
        public string GetType()
        {
            return Type;
        }
        public bool IsPK()
        {
            return PK;
        }
        public bool IsFK()
        {
            return FK;
        }
        public bool IsAllowNULL()
        {
            return AllowNULL;
        }
        public float GetX()
        {
            return x;
        }
        public float GetY()
        {
            return y;
        }
        public float GetWidth()
        {
            return Width;
        }
        public float GetHeight()
        {
            return Height;
        }
        public void SetName(string Name)
        {
            this.Name = Name;
        }
        public void SetType(string Type)
        {
            this.Type = Type;
        }
        public void SetPK(bool PK)
        {
            this.PK = PK;
        }
        public void SetFK(bool FK)
        {
            this.FK = FK;
        }
        public void SetAllowNULL(bool AllowNULL)
        {
            this.AllowNULL = AllowNULL;
        }
        public void SetX(float x)
        {
            this.x = x;
        }
        public void SetY(float y)
        {
            this.y = y;
        }
        public void SetWidth(float Width)
        {
            this.Width = Width;
        }
        public void SetHeight(float Height)
        {
            this.Height = Height;
        }
    }
}
