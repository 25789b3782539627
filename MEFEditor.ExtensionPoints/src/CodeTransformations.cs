/*
 * Inserts a new line of code that creates an object of a given type. Apply asks the user for a
 * variable name and, when a creator delegate was supplied, builds the constructor arguments. It
 * then has the start position's language build the creation node, wrap it as a line and write it
 * at that position.
 */
using System;


namespace MEFEditor.ExtensionPoints
{
    delegate object NewObjectProvider(ILanguageDefinition language);

    class CreateObjectTransformation : IEditTransformation
    {
        IPosition _start;
        IContext _context;
        ArgsCreator _creator;
        IType _createdType;

        /// <summary>
        /// start and createdType must be non-null; creator may be null, meaning no arguments are
        /// passed, and context is stored unchecked and handed to the language as is.
        /// </summary>
        public CreateObjectTransformation(IPosition start, IType createdType, ArgsCreator creator, IContext context)
        {
            if (start == null)
                throw new ArgumentNullException("start");
            if (createdType == null)
                throw new ArgumentNullException("createdType");
            _start = start;
            _context = context;
            _creator = creator;
            _createdType = createdType;
        }

        public IPosition Map(IPosition position)
        {
            throw new NotImplementedException();
        }

        public IInterpretedLine Map(IInterpretedLine line)
        {
            throw new NotImplementedException();
        }

        public void Apply()
        {
            // The language is taken from the start position rather than passed in, so the same
            // object serves any language that position belongs to.
            var lang = _start.Language;
            // Cancelling the dialog yields an empty string, and then nothing is written.
            string name = Microsoft.VisualBasic.Interaction.InputBox("Zadejte nazev promenne", "Name provider", "", -1, -1);
            if (name == "")
                return;
            object[] args = null;
            if (_creator != null)
                args = _creator(_createdType, lang);
            object node = lang.CreateObject(name, _createdType, args, _context); 
            // Write receives the node only after Line has wrapped it, so the inserted code is a
            // complete line.
            node = lang.Line(node);
            lang.Write(node, _start, 0);
        }
    }
}
