/*
 * Internal list of dialog kinds; NONE, zero, means no dialog.
 */
namespace BelneLia.BatchPlus.ResourceDialogs
{
    internal enum DialogType
    {
        NONE = 0,
        UTILTIY = 1,
        CELL = 2,
        REACTION_DATA_SET = 3,
    }
}
