namespace ExtensionMethods
{
}
