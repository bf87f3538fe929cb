/*
 * Base class for bindable models. Set compares the old and new values with the default equality
 * comparer. Only when they differ does it write the field, raise PropertyChanged and return true;
 * otherwise it returns false. CallerMemberName supplies the calling property's name, so a setter
 * can write Set(ref _field, value).
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace QualeTo.Model
{
    public abstract class BaseModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The method is virtual so subclasses can hook into property changes. An empty or null
        /// name tells WPF bindings that all properties changed.
        /// </summary>
        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Set属性值，当值发生变化时触发<see cref="PropertyChanged"/>
        /// </summary>
        /// <typeparam name="T">属性类型</typeparam>
        /// <param name="target">属性旧值</param>
        /// <param name="value">属性新值</param>
        /// <param name="propertyName">属性名</param>
        /// <returns>是否设置成功</returns>
        public bool Set<T>(ref T target, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(target, value)) return false; //属性值相等则不设置
            target = value;
            RaisePropertyChanged(propertyName);
            return true;
        }
    }
}
