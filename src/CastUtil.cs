/*
 * Converts a string to a requested type and returns false with default(U) when the conversion
 * raises a cast or format error; enums are read from their integer value.
 */
using System;

public class CastUtil {
    public static bool String2Type<U>(string s, out U ret) {
        try {
            if (typeof(U).IsEnum) {
                //bool以外の数値から
                int num = (int)Convert.ChangeType(s, typeof(int));
                ret = (U)Enum.ToObject(typeof(U), num);
                return true;
            }
            //そのままキャスト
            ret = (U)Convert.ChangeType(s, typeof(U));
            return true;
        }catch (InvalidCastException) {
            ret = default(U);
            return false;
        } catch (FormatException) {
            ret = default(U);
            return false;
        }
    }

}
