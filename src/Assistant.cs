/*
 * Builds a random string from a comma-separated list of tokens. Each pick uses a Random that is
 * reseeded after the first pick, and no pick reuses the index chosen just before it.
 */
using System;

namespace NetDiskPRJ.Common
{
    /// <summary>
    /// 辅助工具
    /// </summary>
    public sealed class Assistant
    {
        /// <summary>
        /// 得到随机代码
        /// </summary>
        /// <param name="allChar">,为我们定义的代分割符</param>
        /// <param name="CodeCount"></param>
        /// <returns></returns>
        private String GetRandomCode(String allChar, int CodeCount)
        {
            // An allChar value such as "A,B,C" gives the tokens A, B and C; each step appends one
            // whole token, so CodeCount counts tokens, not characters.
            String[] allCharArray = allChar.Split(',');//拆分成数组

            String randomCode = "";

            int lastIndex = -1;//记录上次类成的数字，用于避免生产数字是重复的

            Random rand = new Random();
            for (int i = 0; i < CodeCount; i++)
            {
                if (lastIndex != -1)
                {
                    rand = new Random(lastIndex * i * ((int)DateTime.Now.Ticks));
                }
                int index = rand.Next(allCharArray.Length);//随机类成数字

                // Draws again until the index differs from the previous one, so the same token
                // never appears twice in a row.
                while (lastIndex == index)
                {
                    index = rand.Next(allCharArray.Length);
                }
                lastIndex = index;//保存此次产生的数字

                randomCode += allCharArray[index];
            }

            return randomCode;

        }
    }
}
