/*
 * The app's persisted settings, which ApplicationGlobals creates once and hands out as
 * ApplicationPersistedSettings. No caller reads or writes a setting through it yet.
 */
namespace Arabic.Controls
{
    public class StorageHelper
    {
    }
}
