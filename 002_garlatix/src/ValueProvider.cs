/*
 * A minimal IServiceProvider that answers only IProvideValueTarget requests, returning itself with
 * the target object and property stored by SetData.
 */
using System;
using System.Windows.Markup;

namespace garlatix {
    public class ValueProvider : IServiceProvider, IProvideValueTarget {

        public object GetService(Type service) {
            if (service == typeof(IProvideValueTarget))
                return this;

            // Every other service type returns null.
            return null;
        }

        internal void SetData(object targetObject, object targetProperty) {
            this.TargetObject = targetObject;
            this.TargetProperty = targetProperty;
        }

        public object TargetObject {
            get;
            private set;
        }

        public object TargetProperty {
            get;
            private set;
        }
    }
}
