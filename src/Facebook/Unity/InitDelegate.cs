/*
 * Parameterless callback type; no result or arguments are passed in.
 */
namespace Facebook.Unity
{
    public delegate void InitDelegate();
}
