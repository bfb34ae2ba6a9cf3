using System;
using GARTATRO.Desktop.AFD.Interop;

namespace GARTATRO.Desktop.AFDDB.Shapes
{
    public class LSShapeVertex
    {
        private Nullable<short>          _force;
        private Nullable<ushort>         _delta;
        private int                 _x;
        private int                 _y;
        private int                 _index;
        public Int64 writingStrokeTime;

        /// <summary>
        /// Gets or sets the index.
        /// </summary>
        /// <value>The index.</value>
        public int index
        {
            get
            {
                return _index;
            }
            set
            {
                _index = value;
            }
        }

        /// <summary>
        /// Gets or sets the Y.
        /// </summary>
        /// <value>The Y.</value>
        public int Y
        {
            get
            {
                return _y;
            }
            set
            {
                _y = value;
            }
        }

        /// <summary>
        /// Gets or sets the X.
        /// </summary>
        /// <value>The X.</value>
        public int X
        {
            get
            {
                return _x;
            }
            set
            {
                _x = value;
            }
        }

        /// <summary>
        /// Gets or sets the delta.
        /// </summary>
        /// <value>The delta.</value>
        public Nullable<ushort> delta
        {
            get
            {
                return _delta;
            }
            set
            {
                _delta = value;
            }
        }

        /// <summary>
        /// Gets or sets the force.
        /// </summary>
        /// <value>The force.</value>
        public Nullable<short> force
        {
            get
            {
                return _force;
            }
            set
            {
                _force = value;
            }
        }

        /// <summary>
        /// Construct an LSShape vertex
        /// </summary>
        /// <param name="index">The index of the vertex</param>
        /// <param name="x">The x coordinate.</param>
        /// <param name="y">The y coordinate.</param>
        /// <param name="d">The delta value.</param>
        /// <param name="f">The force value.</param>
        public LSShapeVertex(short index, int x, int y, Nullable<ushort> d, Nullable<short> f)
        {
            _index = index;
            _x = x;
            _y = y;
            _force = f;
            _delta = d;
        }
    }
}
