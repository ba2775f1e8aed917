/*
 * Checks that ResourceKey turns message keys and property IDs into the resources' English texts,
 * with format arguments filled in.
 */
using Xunit;

namespace BelneLia.BatchPlus.ResourceDialogs.Tests
{
    /// <summary>
    /// The messages the dialogs show, as ResourceKey reads them from the resources.
    /// </summary>
    public class ResourceKeyTests
    {
        [Fact]
        public void MissingUnitMessageNamesKnownPropertiesOnly()
        {
            // Property 906 has its own message; an ID with no entry, such as 12345, gets the
            // generic text.
            Assert.Equal("Please choose the Property UOM!", ResourceKey.GetNULLUOMMessage(906));
            Assert.Equal("UOM is NULL!", ResourceKey.GetNULLUOMMessage(12345));
        }

        [Fact]
        public void FormattedMessageTakesSeveralArguments()
        {
            Assert.Equal("Are you sure to delete the object: \"Steam\"?", ResourceKey.GetFormattedString("ConfirmDelete", "Steam"));
            // Two arguments fill two placeholders in order: 3 goes to the stream and 7 to the
            // activity.
            Assert.Equal("Aped tried to restore stream(3) for activity(7), but aped status not 0.", ResourceKey.GetFormattedString("ApedWrongStatus", 3, 7));
        }
    }
}
