using MEFEditor.ExtensionPoints;

namespace MEFEditor.ExtensionPoints {
}
