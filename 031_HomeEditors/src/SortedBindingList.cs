/*
 * A BindingList that sorts in place by one property, with PropertyComparer ordering the items.
 * ApplySortCore sorts the backing list, remembers the property and direction for the sort queries,
 * and raises a Reset change so bound controls redraw every row. PropertyComparer compares string,
 * Uuid, Int32 and Boolean properties; for any other property type every pair compares equal, so no
 * order is imposed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections;
using Home.Object;

namespace Home.Editors
{
    public class SortedBindingList<T> : BindingList<T>
    {
        private bool _isSorted;
        private ListSortDirection _direction;
        private PropertyDescriptor _prop;

        protected override bool SupportsSortingCore
        {
            get
            {
               return true;
            }
        }

        protected override void ApplySortCore(PropertyDescriptor prop, ListSortDirection direction)
        {
            // The sort works directly on the backing storage rather than removing and re-adding
            // items, so no per-item change events fire and one Reset is raised instead.
            List<T> listRef = this.Items as List<T>;
            listRef.Sort( new PropertyComparer<T>( prop, direction ) );

            _isSorted = true;

            _direction = direction;
            _prop = prop;
            this.OnListChanged( new ListChangedEventArgs( ListChangedType.Reset, -1 ) );
        }

        protected override bool IsSortedCore
        {
            get
            {
                return _isSorted;
            }
        }

        protected override void RemoveSortCore()
        {
            // Only the flag is cleared: items keep their sorted order, and the last property and
            // direction stay readable.
            _isSorted = false;
        }

        protected override ListSortDirection SortDirectionCore
        {
            get
            {
                return _direction;
            }
        }

        protected override PropertyDescriptor SortPropertyCore
        {
            get
            {
                return _prop;
            }
        }
    }
    
    public class PropertyComparer<T> : IComparer<T>
    {
        private PropertyDescriptor _property;
        private ListSortDirection _direction;

        public PropertyComparer(PropertyDescriptor property, ListSortDirection direction)
        {
            _property = property;
            _direction = direction;
        }

        #region IComparer<T> Members
        int IComparer<T>.Compare(T x, T y)
        {
            object xValue = _property.GetValue(x);
            object yValue = _property.GetValue(y);
            Type propType = _property.PropertyType;
            Type stringType = typeof(System.String);

            int result = 0;
            if( propType == stringType )
            {
                result = string.Compare( xValue as string, yValue as string );
            }
            else if( propType == typeof( Uuid ) )
            {
                // Null Uuids compare as empty strings.
                String xUuidStr = xValue == null ? "" : ( xValue as Uuid ).ToString();
                String yUuidStr = yValue == null ? "" : ( yValue as Uuid ).ToString();

                result = string.Compare( xUuidStr, yUuidStr );
            }
            else if( propType == typeof( Int32 ) )
            {
                result = Convert.ToInt32( xValue ).CompareTo( Convert.ToInt32( yValue ) );
            }
            else if( propType == typeof( Boolean ) )
            {
                Boolean xBool = Convert.ToBoolean( xValue );
                Boolean yBool = Convert.ToBoolean( yValue );

                // True sorts before false in ascending order: x true, y false gives -1.
                if( xBool == yBool )
                    result = 0;
                else
                    result = xBool ? -1 : 1;
            }

            // Descending just negates the result, e.g. 3 against 5 gives -1 ascending and 1
            // descending.
            if (_direction == ListSortDirection.Descending)
                result = result * -1;


            return result;
        }
        #endregion
    }
}
