/*
 * Wraps a live code-model element in a snapshot: its name, full name, hash code and parent are
 * captured at construction, and a reference to the original is kept. IsDirty later compares the
 * original against that snapshot to find out whether it was renamed or can no longer be reached.
 * Hashing and equality go through the captured hash and the original element. Only the snapshot
 * members can be used; the other CodeElement members throw NotImplementedException.
 */
using System;
using EnvDTE;
using EnvDTE80;

namespace MEFEditor.Globals
{
    internal class FakeCodeElement : CodeElement
    {
        /// <summary>
        /// Taken from the original element when the fake is built, so the fake keeps hashing the
        /// same way even after the original changes.
        /// </summary>
        int _hashcode;

        /// <summary>
        /// Once this is set, IsDirty keeps returning true and does not query the code model again.
        /// </summary>
        bool _isDirty = false;
        /// <summary>
        /// Set for CodeImport elements; their names are not captured, so IsDirty skips the rename
        /// comparison for them.
        /// </summary>
        bool _import = false;

        public FakeCodeElement(CodeElement element)
        {
            // For a CodeImport, Name and FullName stay null.
            if (!(element is CodeImport))
            {
                Name = element.Name;
                FullName = element.FullName;
            }
            else
                _import = true;

            _hashcode = element.GetHashCode();
            OriginElement = element;
            // Parent is resolved once here, not read from the live element each time.
            Parent = CodeElementExtensions.GetParent(element);
        }

        CodeElement _OriginElement;
        public CodeElement OriginElement
        {
            get { return _OriginElement; }
            private set { _OriginElement = value; }
        }

        object _Parent;
        public object Parent
        {
            get { return _Parent; }
            private set { _Parent = value; }
        }

        public bool IsDirty
        {
            get
            {
                // Every path that finds a change sets _isDirty, so once a change is seen IsDirty
                // stays true.
                if (_isDirty)
                    return true;
                try
                {
                    if (!_import)
                    {
                        string fullName = OriginElement.FullName;
                        // For example, if the snapshot holds "A.B" and the live element now
                        // reports "A.C", the element counts as renamed and dirty.
                        if (fullName != FullName)
                        {
                            WasRenamed = true;
                            // This assignment both caches the dirty state and returns true.
                            return _isDirty = true;
                        }
                    }
                    // The result is discarded; the call only makes the code model raise a
                    // COMException when the element can no longer be reached.
                    OriginElement.GetEndPoint(vsCMPart.vsCMPartWholeWithAttributes);
                    return false;
                }
                catch (System.Runtime.InteropServices.COMException)
                {
                    _isDirty = true;
                    return true;
                }
            }
        }

        bool _WasRenamed;
        public bool WasRenamed
        {
            get { return _WasRenamed; }
            private set { _WasRenamed = value; }
        }
        public override int GetHashCode()
        {
            return _hashcode;
        }
        /// <summary>
        /// Apart from identity, equality is delegated to the wrapped element's Equals with obj.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == this)
                return true;
            return OriginElement.Equals(obj);
        }
        /// <summary>
        /// From here on, every CodeElement member throws NotImplementedException except FullName
        /// and Name.
        /// </summary>
        public CodeElements Children
        {
            get { throw new NotImplementedException(); }
        }

        public CodeElements Collection
        {
            get { throw new NotImplementedException(); }
        }

        public DTE DTE
        {
            get { throw new NotImplementedException(); }
        }

        public TextPoint EndPoint
        {
            get { throw new NotImplementedException(); }
        }

        public string ExtenderCATID
        {
            get { throw new NotImplementedException(); }
        }

        public object ExtenderNames
        {
            get { throw new NotImplementedException(); }
        }

        string _FullName;
        public string FullName
        {
            get { return _FullName; }
            private set { _FullName = value; }
        }

        public TextPoint GetEndPoint(vsCMPart Part = vsCMPart.vsCMPartWholeWithAttributes)
        {
            throw new NotImplementedException();
        }

        public TextPoint GetStartPoint(vsCMPart Part = vsCMPart.vsCMPartWholeWithAttributes)
        {
            throw new NotImplementedException();
        }

        public vsCMInfoLocation InfoLocation
        {
            get { throw new NotImplementedException(); }
        }

        public bool IsCodeType
        {
            get { throw new NotImplementedException(); }
        }

        public vsCMElement Kind
        {
            get { throw new NotImplementedException(); }
        }

        public string Language
        {
            get { throw new NotImplementedException(); }
        }

        string _Name;
        public string Name
        {
            get { return _Name; }
            // Unlike FullName, Name has a public setter; IsDirty compares only FullName, so
            // changing Name does not mark the element dirty.
            set { _Name = value; }
        }
        public ProjectItem ProjectItem
        {
            get { throw new NotImplementedException(); }
        }

        public TextPoint StartPoint
        {
            get { throw new NotImplementedException(); }
        }

        public object get_Extender(string ExtenderName)
        {
            throw new NotImplementedException();
        }
    }
}
