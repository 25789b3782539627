/*
 * Represents one editation of an instance, built over the writing strip of the source text it can
 * change; DirectoryCatalogDef creates one for a path argument and registers it under the name
 * "Path".
 */
using System;
using MEFEditor.Globals;

namespace MEFEditor.Interpreting
{
    class EditationObject : IEditation
    {
        public EditationObject(IWritingStrip writingStrip)
        {
            throw new NotImplementedException();
        }

        public bool IsPublic
        {
            get { throw new NotImplementedException(); }
        }

        public bool IsWriteable
        {
            get { throw new NotImplementedException(); }
        }

        public bool IsRemoveable
        {
            get { throw new NotImplementedException(); }
        }

        public void Write(string data)
        {
            throw new NotImplementedException();
        }

        public void Remove()
        {
            throw new NotImplementedException();
        }

        public string Description
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Instance.GetScopeNameFor compares Position.StartOffset with the scope offsets recorded
        /// for the same Call.
        /// </summary>
        public IPosition Position
        {
            get { throw new NotImplementedException(); }
        }

        public IFuncCall Call
        {
            get { throw new NotImplementedException(); }
        }
    }
}
