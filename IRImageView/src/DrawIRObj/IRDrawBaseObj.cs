/*
 * Base state for every drawable measurement shape over the IR image: type, generated name, remark,
 * lock flag, key, handle size and a temperature-settings object. Subclasses override hit testing
 * and point listing, and equality depends on Key alone.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace IRImageView.DrawIRObj
{
    public class IRDrawBaseObj
    {
        protected IRObjType type;

        private String name;
        private String remark;
        private Boolean islock;
        private int key;

     
        protected List<PointF> allpoint;

        protected PointRect _pointRect;

        protected float recsize = 4;
        private Ir_Temp_obj tempobj;

        /// <summary>
        /// Number used in the generated name; 0 means unnamed, which AddDrawObj checks before it
        /// picks one.
        /// </summary>
        private int index;
        public IRDrawBaseObj()
        {
            tempobj = new Ir_Temp_obj();

        }

        public IRObjType Type
        {
            get { return type; }
        }

        public String Name
        {
            get { return name; }
        }

        /// <summary>
        /// Stores the index and sets the name to the type's text followed directly by the number.
        /// </summary>
        public void setName(int index)
        {
            this.index = index;
            name = type + "" + index;
        }
      
        public String Remark
        {
            get { return remark; }
            set { remark = value; }
        }
        public Boolean Islock
        {
            get { return islock; }
            set { islock = value; }
        }

        public float Recsize
        {
            get { return recsize; }
            set { recsize = value; }
        }
        public int Key
        {
            get { return key; }
            set { key = value; }
        }

        public PointRect PointRect
        {
            get { return _pointRect; }
        }

        public int Index
        {
            get { return index; }
            set { index = value; }
        }

        public Ir_Temp_obj Tempobj
        {
            get { return tempobj; }
            set { tempobj = value; }
        }

        public virtual List<PointF> getAllPoint()
        {
            return allpoint;
        }

        /// <summary>
        /// Base shapes never report a hit, so containsObj can only select shape types that override
        /// this.
        /// </summary>
        public virtual Boolean isContainsPoint(float x, float y)
        {
            return false;
        }

        /// <summary>
        /// Key alone decides equality. List.Remove in RemoveDrawObj goes through this, so it
        /// removes the first entry with the same Key.
        /// </summary>
        public override bool Equals(object obj)
        {
            IRDrawBaseObj otherobj = (IRDrawBaseObj)obj;
            if (key == otherobj.key) return true;
            else return false;
        }
    }
}
