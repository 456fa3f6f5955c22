/*
 * Reversibly encodes text: Encode splits a string's bytes into 6-bit groups, stores each group as
 * one byte raised by 60 and returns the result as text. Decode subtracts 60 and packs every four
 * 6-bit values back into three bytes. Both use Encoding.Default, so a round trip depends on that
 * encoding.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Text;

public class MD5Code {
	
	//明文加密编码   
	public static string Encode(string source)   
	{   
		//获得明文的Assic码   
		byte[] sourceArry = Encoding.Default.GetBytes(source);   
		int byteCount=sourceArry.Length;   
		byte[] byteTemp;   
		// Four slots per three input bytes plus one for a remainder, e.g. 4 bytes give 5+1 = 6
		// slots and 3 bytes give 4.
		if(byteCount%3==0)   
			byteTemp=new byte[byteCount*4/3];   
		else  
			byteTemp=new byte[byteCount*4/3+1];   
		
		byte[] byteArry=new byte[1];   
		
		BitArray souceBits = new BitArray(sourceArry);   
		BitArray tempBits = new BitArray(6);   
		BitArray T = new BitArray(souceBits.Length);   
		
		//将souceBits中的Byte反转   
		for (int i = 0, m = souceBits.Length / 8; i < m; i++) {   
			for (int j = 7; j >=0; j--) {   
				T[i * 8 + j] = souceBits[i * 8 + 7 - j];   
			}   
		} 
		
		//以6Bit为单位截取明文   
		for (int i = 0, m = souceBits.Length / 6; i < m; i++) {   
			for (int j = 0 ; j < 6; j++) {   
				// Reversed into tempBits so CopyTo puts the group's value 0..63 in the low bits of
				// one byte.
				tempBits[5 - j] = T[i * 6 + j];   
			}   
			
			//截取内容存入数组中     
			tempBits.CopyTo(byteArry, 0);    
			byteTemp[i] = byteArry[0];   
		}   
		
		//如果明文Assic码数量为非3的整数倍，补“=”   
		if(sourceArry.Length % 3 == 1)   
		{   
			// For 4 bytes, 5 full groups cover 30 bits, and this last slot takes the final 2 bits,
			// moved to bits 5 and 4.
			byteTemp[byteTemp.Length - 1] = (byte)((byte)(sourceArry[sourceArry.Length - 1] << 6) >> 2);   
		}  
		else if(sourceArry.Length % 3 == 2)  
		{   
			byteTemp[byteTemp.Length - 1] = (byte)((byte)(sourceArry[sourceArry.Length - 1] << 4) >> 2);   
		}
		for(int i = 0; i < byteTemp.Length; i++)   
		{   
			byteTemp[i] = (byte)(byteTemp[i] + 60);   
		}   
		
		string encodeStr = Encoding.Default.GetString(byteTemp);   
		
		return encodeStr;   
	}   
	
	//密文解密还原   
	public static string Decode(string source)   
	{   
		byte[] sourceArry = Encoding.Default.GetBytes(source);   
		// Inverse of the slot count, e.g. 6 characters give 4 bytes: 3 from the loop and 1 from
		// the remainder branch below.
		byte[] byteTemp = new byte[sourceArry.Length * 3 / 4];   
		
		for(int i = 0; i < sourceArry.Length; i++)   
		{   
			sourceArry[i] = (byte)(sourceArry[i] - 60);   
		}    
		
		for(int i = 0, m = sourceArry.Length / 4; i < m; i++)   
		{   
			byteTemp[i * 3] = (byte)((byte)(sourceArry[i * 4] << 2) + (byte)(sourceArry[i * 4 + 1] >> 4));   
			byteTemp[i * 3 + 1] = (byte)((byte)(sourceArry[i * 4 + 1] << 4) +  (byte)(sourceArry[i * 4 + 2] >> 2));    
			byteTemp[i * 3 + 2] = (byte)((byte)(sourceArry[i * 4 + 2] << 6) + sourceArry[i * 4 + 3]);  
		}   
		
		//转换后字符如果结尾有“=”补位   
		if (byteTemp.Length % 3 == 2)   
		{    
			byteTemp[byteTemp.Length - 2] = (byte)((byte)(sourceArry[sourceArry.Length - 3] << 2) + (byte)(sourceArry[sourceArry.Length - 2] >> 4));
			byteTemp[byteTemp.Length - 1] = (byte)((byte)(sourceArry[sourceArry.Length - 2] << 4) + (byte)(sourceArry[sourceArry.Length - 1] >> 2));  
		}   
		
		else if(byteTemp.Length % 3 == 1)   
		{    
			byteTemp[byteTemp.Length - 1] = (byte)((byte)(sourceArry[sourceArry.Length - 2] << 2) + (byte)(sourceArry[sourceArry.Length - 1] >> 4));
		}  
		string decodeStr = Encoding.Default.GetString(byteTemp);   
		return decodeStr;   
	}   
}
