/*
 * Static helpers shared across the program: zero-padding numbers, dropping date separators,
 * blanking delimiters, spelling out look-alike characters, reading a MAC address, and DES
 * encryption to and from Base64. TsPasswordEnc combines several of them: it normalises text,
 * encrypts it through EncryptString with the class key plus a fixed suffix, and cuts the Base64
 * result to a length. EncryptString and DecryptString both build the DES key and IV through
 * ResizeBytesArray, so text decrypts only with the same key string.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Security.Cryptography;

namespace TorsaVio
{
    //共有処理
    public class Techno
    {
        /// <summary>
        /// Key prefix for TsPasswordEnc; changing it changes every password that method produces.
        /// </summary>
        static string techno = "KEY_PLACEHOLDER";

        /// <summary>
        /// Text that is already len characters or longer, or a len of zero or less, returns the
        /// text unchanged.
        /// </summary>
        public static string FormatNum(string txt, int len)
        {
            if (len <= 0) return txt;
            if ( txt.Length < len)
            {
                string f;
                // The D format pads an integer to len digits: "42" with len 5 gives "00042", and
                // "-42" gives "-00042".
                string ss = "{0:D" + len.ToString() + "}";
                int buf;
                decimal d;
                try
                {
                    buf = int.Parse(txt);
                }
                catch
                {
                    d = 0;
                    try
                    {
                        // Text that does not parse as an int, such as "12.5", is retried as a
                        // decimal; if that fails too, d stays 0, so "ab" with len 4 gives "0000".
                        d = decimal.Parse(txt);
                    }
                    catch
                    {
                    }

                    f = "00000000000000000000" + Math.Abs(d).ToString();
                    // Keeps the last len characters of the zero-prefixed absolute value, then
                    // restores the sign: "12.5" with len 6 gives "0012.5". A len longer than that
                    // prefixed string makes Substring throw.
                    f = f.Substring(f.Length - len, len);
                    return d < 0 ? "-" + f : f;
                }
                f = string.Format(ss, buf);
                return f;
            }
            else
            {
                return txt;
            }
        }
        //----------------------------------
        // yyyymmdd の形式になった日付を yyymmdd に変換
        // "/" の 省略をする
        public static string DateScut(string txt)
        {
            // Keeps positions 0-3, 5-6 and 8-9, so whatever separators sit at positions 4 and 7
            // are dropped, and characters after the tenth are lost.
            if (txt.Length < 10) return txt;

            string sdate = txt.Substring(0, 4) + txt.Substring(5, 2) + txt.Substring(8, 2);
            return sdate;
        }
        /// <summary>
        /// Each tab, comma, CR and LF becomes one space, so the length is kept and a CRLF pair
        /// turns into two spaces.
        /// </summary>
        public static string CommaCut(string txt)
        {
            string val = "";

            for (int i = 0; i < txt.Length; i++)
            {
                char ch = txt[i];
                if (txt[i] == '\t'){ch=' ';}
                if (txt[i] == ','){ch=' ';}
                if (txt[i] == '\r') { ch=' ';}
                if (txt[i] == '\n') { ch = ' ';}
                val = val + ch;
            }
            return val;
        }
        //--------------------------------
        //  TSパスワード暗号化
        //--------------------------------
        //  引　　数  [txt]  対象となる文字列
        //            [keta] 戻り値の桁数（第一弾は１０桁返す　）
        public static string TsPasswordEnc(string txt, int keta)
        {
            // Spaces and colons are removed and letters upper-cased first, so "ab:cd ef" and
            // "ABCDEF" give the same password.
            string buf = txt;
            buf = buf.Replace(" ", "");
            buf = buf.Replace(":", "");

            buf = buf.ToUpper();

            string encrypted = Techno.EncryptString(buf, techno + "0114");
            // Base64 '=' padding is removed and only the last keta characters are kept; a shorter
            // result is returned whole and may still contain '+' or '/'.
            encrypted = encrypted.Replace("=", "");
            int len = encrypted.Length;
            if (len > keta)
            {
                encrypted = encrypted.Substring(len - keta, keta);
            }

            return encrypted;
        }
        //-----------------------
        // パスワードの識別用変換
        //-----------------------
        public static string TsPasswordYomi(string msgw)
        {
            // Every character is written as " X :", but O, 0, 1 and l are spelled out in
            // half-width katakana so look-alikes can be told apart; "AB" gives " A : B :".
            string yomi = "";
            for (int i = 0; i < msgw.Length; i++)
            {
                if (msgw[i] == 'O')
                {
                    yomi = yomi + " ｵｰ :";
                }
                else if (msgw[i] == '0')
                {
                    yomi = yomi + " ｾﾞﾛ :";
                }
                else if (msgw[i] == '1')
                {
                    yomi = yomi + " ｲﾁ :";
                }
                else if (msgw[i] == 'l')
                {
                    yomi = yomi + " ｴﾙ :";
                }
                else
                {
                    yomi = yomi + " " + msgw[i] + " :";
                }
            }

            return yomi;
        }
        

        //----------------------
        // MACアドレス取得
        //----------------------
        //	cnt = 0 第一アドレス 1 第二アドレス　・・・
        //    cntに該当するアドレスがなければ最後のアドレスをかえす
        public static string TsMacAddressGet(int cnt)
        {
            int i;
            string macadr = "";
            // マックアドレス取り出し処理
            System.Net.NetworkInformation.NetworkInterface[] nic =
                System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces();
            // i counts only adapters with a non-empty address, and each one overwrites macadr. A
            // cnt past the end, or a negative one, therefore returns the last such address, and no
            // such adapters return an empty string.
            i = 0;
            foreach (System.Net.NetworkInformation.NetworkInterface adapter in nic)
            {
                if (adapter.GetPhysicalAddress() != null)
                {
                    if (adapter.GetPhysicalAddress().ToString() != "")
                    {
                        macadr = adapter.GetPhysicalAddress().ToString();
                        if (cnt == i)
                        {
                            break;
                        }
                        i++;
                    }
                }
            }
            return macadr;
        }


        //--------------------
        //  暗号化関連
        //--------------------
        /// <summary>
        /// 指定した文字列をDESアルゴリズムを使用して暗号化する
        /// </summary>
        /// <param name="str">暗号化する文字列</param>
        /// <param name="key">暗号化の鍵(任意)</param>
        /// <returns>暗号化された文字列 Base64</returns>
        public static string EncryptString(string str, string key)
        {
            // UTF-8エンコードされたバイト配列にする
            var strBuffer = Encoding.UTF8.GetBytes(str);
            //DESCryptoServiceProviderオブジェクトの作成
            var des = new DESCryptoServiceProvider();
            //keyをバイト配列にする
            //Keyプロパティが8bytesなので、とりあえずは8文字にしておく
            var keyArray = Encoding.UTF8.GetBytes(key);
            //Keyプロパティが求めるバイト数の配列にする
            des.Key = ResizeBytesArray(keyArray, des.Key.Length);
            //IVプロパティが求めるバイト数の配列にする
            des.IV = ResizeBytesArray(keyArray, des.IV.Length);

            //暗号化された文字列を格納するためのストリーム
            var ms = new System.IO.MemoryStream();

            //暗号化の準備
            var encryptor = des.CreateEncryptor();
            //CyptoStreamの作成
            var cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write);

            //書き込む
            cs.Write(strBuffer, 0, strBuffer.Length);
            //最後に必要なデータを入力し、初期状態に戻す
            cs.FlushFinalBlock();

            //暗号化された文字列を取得
            byte[] decrypted = ms.ToArray();

            // FlushFinalBlock above writes the padded last block into ms before ToArray; the
            // streams are closed only after the bytes are copied out.
            cs.Close();
            ms.Close();

            //Base64で文字列に変更して結果を返す
            return Convert.ToBase64String(decrypted);
        }

        /// <summary>
        /// 指定した暗号化された文字列をDESアルゴリズムを復号化する
        /// </summary>
        /// <param name="str">暗号化された文字列(Base64形式であること)</param>
        /// <param name="key">暗号化に使用された鍵(任意)</param>
        /// <returns>復号化された文字列</returns>
        public static string DecryptString(string str, string key)
        {
            // Reverses EncryptString by rebuilding the same eight-byte Key and IV from the key
            // string. Text that is not Base64 makes Convert.FromBase64String throw
            // FormatException, and a different key normally fails with CryptographicException when
            // the padding is checked.
            var des = new DESCryptoServiceProvider();

            //keyをバイト配列にする
            //Keyプロパティが8bytesなので、とりあえずは8文字にしておく
            var keyArray = Encoding.UTF8.GetBytes(key);
            //Keyプロパティが求めるバイト数の配列にする
            des.Key = ResizeBytesArray(keyArray, des.Key.Length);
            //IVプロパティが求めるバイト数の配列にする
            des.IV = ResizeBytesArray(keyArray, des.IV.Length);

            //復号化する文字列をバイト配列に格納する
            var decBuffer = Convert.FromBase64String(str);

            var ms = new System.IO.MemoryStream(decBuffer);

            var decryptor = des.CreateDecryptor();
            var cs = new System.Security.Cryptography.CryptoStream(ms, decryptor, System.Security.Cryptography.CryptoStreamMode.Read);
            var sr = new StreamReader(cs, Encoding.UTF8);

            var result = sr.ReadToEnd();

            sr.Close();
            cs.Close();
            ms.Close();

            return result;
        }

        /// <summary>
        ///  指定したバイト配列のサイズを変更する
        /// </summary>
        /// <param name="bytes">変更するバイト配列</param>
        /// <param name="newSize">新しいサイズ</param>
        /// <returns>新しいサイズのバイト配列</returns>
        private static byte[] ResizeBytesArray(byte[] bytes, int newSize)
        {
            // A shorter input is copied to the front and the rest stays zero; a longer one is
            // folded in by XOR, wrapping pos to 0. With newSize 8 and a 10-byte key, bytes 0-7 are
            // copied, then byte 8 is XORed into slot 0 and byte 9 into slot 1.
            byte[] newBytes = new byte[newSize];
            if (bytes.Length <= newSize)
            {
                //元のバイト配列が新しいサイズに足りない場合、newBytesの先頭に入れていく。
                //余りの部分には0が入る
                for (int i = 0; i < bytes.Length; i++)
                {
                    newBytes[i] = bytes[i];
                }
            }
            else
            {
                int pos = 0;
                for (int i = 0; i < bytes.Length; i++)
                {
                    //newBytesのposの位置とbytesの位置をXORして、
                    //newBytesのposの位置に保存する
                    //2回目からはXORするので、1回目は0のbyteとXORされる
                    //つまり、1回目は変更されない
                    newBytes[pos++] ^= bytes[i];
                    //posの位置を1増やし、newSizeで割ったあまりにする
                    if (pos >= newBytes.Length)
                    {
                        pos = 0;
                    }
                }
            }
            return newBytes;
        }

    }

}
