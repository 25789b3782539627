namespace MEFEditor.ExtensionPoints
{
}
