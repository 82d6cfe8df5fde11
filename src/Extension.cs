/*
 * Reads a run of bits from a BitArray as an int.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public static class Extension
{
    /// <summary>
    /// Bits beyond the end read as false, and bit startIndex becomes the least significant bit. For
    /// example, bits 1,0,1,1 with start 1 and length 3 give 0,1,1, which is 6.
    /// </summary>
    public static int GetNumeral( this BitArray array, int startIndex, int bitLength )
    {
        var newArray = new BitArray( bitLength );
        
        for ( int index = 0; index < bitLength; index++ )
        {
            // カウント以下の場合 false
            if ( array.Length <= startIndex + index )
            {
                newArray[ index ] = false;
            }
            else
            {
                bool isTrue = array.Get( startIndex + index );
                
                newArray[ index ] = isTrue;
            }
        }

        // 整数値へ
        return ToNumeral( newArray );
    }

    public static int ToNumeral( this BitArray array )
    {
        if ( array == null )
        {
            return 0;
        }

        // 32 bit～
        if ( 32 < array.Length )
        {
            return 0;
        }

        var bitArray = new int[ 1 ];
        
        array.CopyTo( bitArray, 0 );

        return bitArray[ 0 ];
    }
}
