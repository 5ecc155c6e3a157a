namespace Devart.Shell.Utils
{
   using System;
   using System.Collections.Generic;

   public static class CustomSorter<T>
   {
      /// <summary>
      /// Сортировка вставкой с кастомным компаратором.
      /// </summary>
      /// <param name="list">Сортируемый список.</param>
      /// <param name="comparision">Компаратор для сравнения элементов.</param>
      public static void SortInsert(IList<T> list, Comparison<T> comparision)
      {
         // Stable insertion sort, done in place: equal items keep their order because the shift
         // stops at a comparison of 0. O(n²) in the worst case.
         for (int i = 1; i < list.Count; ++i)
         {
            T key = list[i];
            int j;
            // Moves larger items one slot to the right; for example, [3,1] with key 1 becomes
            // [3,3] and then [1,3].
            for (j = i - 1; j >= 0 && (comparision(key, list[j]) < 0); --j)
               list[j + 1] = list[j];
            list[j + 1] = key;
         }
      }
   }
}
