using System.Collections.Generic;
using System.Windows;
using MEFEditor.ExtensionPoints;

namespace MEFEditor.Drawing {
    /// <summary>
    /// Positions of the children of one container, kept across redraws under the children's IDs.
    /// </summary>
    internal class PersistentData {
        private readonly Dictionary<string, DPosition> _positions = new Dictionary<string, DPosition>();

        /// <summary>
        /// The position is created on first use, not yet valid.
        /// </summary>
        public DPosition ChildPosition(IInstance child) {
            DPosition position;
            if (!_positions.TryGetValue(child.ID, out position)) {
                position = new DPosition();
                _positions[child.ID] = position;
            }
            return position;
        }
    }

    /// <summary>
    /// Position of a thumb in its canvas; not valid until the layout or the user places it.
    /// </summary>
    internal class DPosition {
        public Point Offset;
        public int ZIndex;
        public bool IsValid;
    }
}
