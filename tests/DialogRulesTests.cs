/*
 * Checks that ItemObservableCollection relays an item's property changes only while the collection
 * holds that item. Also checks that ObjectCloner returns null for null and throws
 * ArgumentException for a type it cannot serialize.
 */
namespace VMWareLabWorkflowsDataContracts.Tests
{
    using System;
    using VMWareLabWorkflowsDataContracts.VMWareLabDetailsDialogControls.Commands;
    using VMWareLabWorkflowsDataContracts.VMWareLabDetailsDialogControls.DataContracts;
    using Xunit;

    public class DialogRulesTests
    {
        [Fact]
        public void ItemObservableCollectionFollowsOnlyTheItemsItHolds()
        {
            var removed = new DeploymentScript();
            var replaced = new DeploymentScript();
            var cleared = new DeploymentScript();
            var scripts = new ItemObservableCollection<DeploymentScript> { removed, replaced };
            var changes = 0;
            // Counts the relayed changes; the count must rise only for edits to items that are
            // currently held.
            scripts.ItemPropertyChanged += (sender, e) => changes++;

            removed.Arguments = "-q";
            Assert.Equal(1, changes);

            // Removing one item and replacing the other by index must both unhook the old item, so
            // the two edits below leave the count at 1.
            scripts.Remove(removed);
            removed.Arguments = "-v";
            scripts[0] = cleared;
            replaced.Arguments = "-v";
            Assert.Equal(1, changes);

            // The item that came in through index assignment is hooked, so the count rises to 2.
            cleared.Arguments = "-v";
            Assert.Equal(2, changes);

            // Clear must unhook every remaining item too.
            scripts.Clear();
            cleared.Arguments = "-q";
            Assert.Equal(2, changes);
        }

        [Fact]
        public void ObjectClonerReturnsNullForNull()
        {
            Assert.Null(ObjectCloner.Clone<VMWareLabWorkflowDetails>(null));
        }

        [Fact]
        public void ObjectClonerRefusesATypeThatIsNotSerializable()
        {
            Assert.Throws<ArgumentException>(() => ObjectCloner.Clone(new DeploymentScript()));
        }
    }
}
