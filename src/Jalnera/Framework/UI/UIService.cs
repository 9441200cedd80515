/*
 * Lazy singleton base class. The first read of Instance creates T through reflection by invoking
 * its first non-public parameterless constructor. The result is cached in a static field for each
 * closed generic type and returned on every later read.
 */
using System;
using System.Reflection;

namespace Jalnera.Framework.UI
{
    /// <summary> UI service base class.
    /// </summary>
    public abstract class UIService<T> where T : UIService<T>
    {
        public static T Instance
        {
            get
            {
                if (ms_instance == null)
                {
                    // Only non-public instance constructors are searched, so a T that has only a
                    // public constructor makes Instance throw.
                    ConstructorInfo[] constructors = typeof(T).GetConstructors(BindingFlags.Instance | BindingFlags.NonPublic);
                    for (int i = 0; i < constructors.Length; ++i)
                    {
                        if (constructors[i].GetParameters().Length != 0)
                        {
                            continue;
                        }
                        // The first matching constructor found is used, and the loop ends with the
                        // return.
                        ms_instance = constructors[i].Invoke(null) as T;
                        return ms_instance;
                    }
                    throw new Exception("T 必须有一个无参私有构造方法");
                }
                return ms_instance;
            }
        } 
       
        
        protected UIService()
        {
        }
        
        static T ms_instance;
    }
}
