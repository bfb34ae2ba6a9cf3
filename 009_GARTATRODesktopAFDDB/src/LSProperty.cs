/*
 * Holds one property of an LSPropertyCollection, an integer ID and a changeable text value. The
 * parent-only constructor marks the instance as new and leaves ID at zero, while the other loads
 * an existing ID and value. Both reject a null parent.
 */
using System;

namespace GARTATRO.Desktop.AFDDB
{
    public class LSProperty : IDisposable
    {
        readonly int _ID;
        /// <summary>
        /// Fixed at construction and read by save; true only when built by the parent-only
        /// constructor.
        /// </summary>
        readonly bool _isNew;
        readonly LSPropertyCollection _parent;
        private bool _disposed;
        string _value;

        #region Constructors and Destructors

        internal LSProperty(LSPropertyCollection parent)
        {
            if (parent == null)
            {
                throw new ArgumentNullException("Invalid LSPropertyCollection Pointer reference.");
            }

            this._parent = parent;
            this._isNew = true;
        }

        internal LSProperty(LSPropertyCollection parent, int propID, string propValue)
        {
            if (parent == null)
            {
                throw new ArgumentNullException("Invalid LSPropertyCollection Pointer reference.");
            }

            this._isNew = false;

            this._parent = parent;
            this._ID = propID;
            this._value = propValue;
        }

        #endregion

        public LSPropertyCollection Parent { get { return this._parent; } }
        public int ID { get { return _ID; } }
        public string Value { get { return this._value; } set { this._value = value; } }

        #region IDisposable Members

        public void Dispose()
        {
            // Passing true and suppressing finalization stops the finalizer from calling
            // Dispose(false) later.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        public virtual void Dispose(bool disposing)
        {
            if (!this._disposed)
            {}
            // Set on every call, whether from Dispose or the finalizer.
            this._disposed = true;
        }

        ~LSProperty() { Dispose(false); }

        #endregion

        #region DB Management

        public void save() { if (!_isNew) { _parent.Save(this); } }

        #endregion DB Management

    }
}
