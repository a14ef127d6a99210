/*
 * A serializable list of rotating icons kept in positionNumber order, with a selected-icon index
 * and a way to move one icon into another icon's slot.
 */
namespace SliderDock {
    using System;
    using System.Collections.Generic;

    [Serializable()]
    public sealed class IconList : List<RotatingIcon> {
        internal int CurrentIconSelected = 0;

        private static Comparison<RotatingIcon> rotatingIconComparison;

        public void MoveItem(RotatingIcon movedIcon, RotatingIcon nullIcon) {
            int newPos = movedIcon.positionNumber;
            movedIcon.positionNumber = nullIcon.positionNumber;

            // Indexes by position, so this relies on each icon's list index matching its
            // positionNumber before the move.
            for (int i = movedIcon.positionNumber; i < Count; i++) {
                this[i].positionNumber++;
            }

            nullIcon.positionNumber = newPos;

            // The comparison delegate is created once and then shared by all lists.
            if (rotatingIconComparison == null) {
                rotatingIconComparison = new Comparison<RotatingIcon>(PositionNumberCompare);
            }

            Sort(rotatingIconComparison);
        }

        private static int PositionNumberCompare(RotatingIcon p,RotatingIcon q) {
            return p.positionNumber.CompareTo(q.positionNumber);
        }
    }
}
