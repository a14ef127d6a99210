/*
 * Checks that IconList.MoveItem swaps two icons' places and their positionNumber values, while the
 * icon between them stays where it is.
 */
namespace SliderDock.Tests {
    using Xunit;

    public class IconListTests {
        [Fact]
        public void MoveItemSwapsTheIconWithTheEmptySlot() {
            IconList list = new IconList();
            RotatingIcon moved = new RotatingIcon { positionNumber = 0 };
            RotatingIcon middle = new RotatingIcon { positionNumber = 1 };
            RotatingIcon empty = new RotatingIcon { positionNumber = 2 };
            list.AddRange(new[] { moved, middle, empty });

            // Moving index 0 onto index 2 should give the order empty, middle, moved, with the
            // numbers 2 and 0 exchanged.
            list.MoveItem(moved, empty);

            Assert.Equal(new[] { empty, middle, moved }, list);
            Assert.Equal(2, moved.positionNumber);
            Assert.Equal(0, empty.positionNumber);
        }
    }
}
