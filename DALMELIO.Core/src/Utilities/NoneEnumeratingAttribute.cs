using System;

namespace DALMELIO.Core.Utilities
{
    ///<summary>
    ///不作為列舉性質
    ///</summary>
    public class NoneEnumeratingAttribute : Attribute
    {
        ///<summary>
        ///建構式
        ///</summary>
        public NoneEnumeratingAttribute()
        {
        }
    }

}
