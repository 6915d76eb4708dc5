using System;
using System.Collections.Generic;
using Common;

namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// Matches one trigger at a time: the first char picks the trigger whose index in FirstChars
    /// equals its index in Triggers, then each further char must continue that trigger's string.
    /// </summary>
    public class StringTriggersSet
    {
        #region ОСНОВНОЕ
        /// <summary>
        /// Parallel to Triggers and in the same sorted order, so ContainsFirst can stop early once
        /// a char exceeds c.
        /// </summary>
        char[] FirstChars; 
        bool IsFirst = true; //Для контроля какой символ мы сейчас проверяем: первый или последующие
        StringTrigger CurrentTrigger;
        List<StringTrigger> Triggers;
        /// <summary>
        /// Smallest InitialIndex + MaxLengthToCheck over triggers that have a window; below it no
        /// trigger can have expired, so CheckLength skips the scan.
        /// </summary>
        int MinMaxLengthToCheck;

        /// <summary>
        /// Largest first char, read from the end of the sorted FirstChars; chars above it are
        /// rejected without a loop.
        /// </summary>
        public char MaxChar;

        /// <summary>
        /// MaxLengthToCheck меняет это свойство
        /// </summary>
        public bool HasTriggers { get => Triggers?.Count > 0; }

        public void AddTriggers(List<StringTrigger> triggers)
        {
            Triggers = triggers;
            // The list passed in is kept and sorted in place, so the caller's list changes with
            // it.
            Triggers.SortBy(x => x.FirstChar);
            SetFirstChars();
        }

        public void AddTrigger(string triggerString, int initialIndex, int? maxLengthToCheck, Action action)
        {
            if (Triggers == null) Triggers = new List<StringTrigger>();
            Triggers.Add(new StringTrigger()
            {
                InitialIndex = initialIndex,
                MaxLengthToCheck = maxLengthToCheck,
                OnTrigged = action,
                TriggerString = triggerString
            });
            Triggers.SortBy(x => x.FirstChar);
            SetFirstChars();
        }

        public void Check(char c, int currentIndex)
        {
            //FirstChars должны быть отсортированы, для этого мы их записываем в SetFirstChars с помощью систем сортировки
            if (IsFirst)
            {
                if (!ContainsFirst(c))
                { //Если символ не является первым в этой строке то нет смысла проверять список заголовков, удлаяем строки которые длиннее нашей головы и уходим. 
                    CheckLength(currentIndex);
                    return;
                }
                // From here on, chars are compared against CurrentTrigger only until it completes
                // or a char mismatches.
                IsFirst = false;

                //Если тригер не состоит из нескольких символов и первый совпал то мы его тригерим и удаляем из таригеров.
                CurrentTrigger = Triggers[FirstChars.IndexOf(c)];
                if (CurrentTrigger.TriggerString.Length == 1)
                {
                    RemoveTrigger(CurrentTrigger);
                    // The trigger is removed before its action runs, so an action that adds
                    // triggers sees the list without it.
                    CurrentTrigger.OnTrigged();
                }
                else
                    CurrentTrigger.HitLength = 1;
            }
            else if (CurrentTrigger.TriggerString[CurrentTrigger.HitLength] != c)
            {
                //Если же следующий символ не совпал то это не наш таригер
                CurrentTrigger.HitLength = 0;
                // A mismatched char is not rechecked as a possible first char; it is dropped.
                CurrentTrigger = null;
                IsFirst = true;
            }
            else
            {
                CurrentTrigger.HitLength++; //Тут наработана длинна поподжащего шаблона. Проверяем его

                if (CurrentTrigger.HitLength == CurrentTrigger.TriggerString.Length)
                {
                    //Если наработанная длинна совпала то тригерим
                    RemoveTrigger(CurrentTrigger);
                    CurrentTrigger.OnTrigged();
                }
            }

            CheckLength(currentIndex);
        }

        public void RemoveTrigger(StringTrigger trigger)
        {
            Triggers.Remove(trigger);
            IsFirst = true;
            SetFirstChars();
        }

        /// <summary>
        /// Удаляет строки длиннее головы
        /// </summary>
        /// <param name="currentIndex"></param>
        public void CheckLength(int currentIndex)
        {
            // For example, if MinMaxLengthToCheck is 15 (InitialIndex 5, window 10), indexes below
            // 15 return here.
            if (currentIndex < MinMaxLengthToCheck) return;
            // A null window makes the comparison false, so triggers without a window are never
            // dropped here.
            if (Triggers.RemoveAll(x => currentIndex - x.InitialIndex >= x.MaxLengthToCheck) > 0)
                SetFirstChars();
        }
        //Тут перебирать не самый лучший алгоритм, но из за малого количества проверок
        //и потенциально малом количестве строк которые проверяем - сойдет
        /// <summary>
        /// Проверяем не является ли наш текущий символ одним из первых в списке тригеров
        /// </summary>
        /// <param name="c"></param>
        /// <returns></returns>
        public bool ContainsFirst(char c)
        {
            if (c > MaxChar) return false;

            var fc = FirstChars;
            for (int i = 0; i < fc.Length; i++)
            {
                char firstTriggerChar = fc[i]; //беру i-ый первый символ тригеров
                if (c < firstTriggerChar)
                    return false; // reject stop as no match will be found 
                if (firstTriggerChar == c)
                    return true;
            }
            return false;
        }

        //Записываем первые символы всех таригеров в массив, тригеры уже отсортированы по первому символу.
        //На этот массив собственно и проверяем первые символы, (0 то не сработает, ведь код не является первым), за это время проверка имеет наименьшие затраты.
        void SetFirstChars()
        {
            if (Triggers.Count == 0)
            {
                FirstChars = new char[0];
                return;
            }
            FirstChars = new char[Triggers.Count];

            MinMaxLengthToCheck = int.MaxValue;
            for (int i = 0; i < Triggers.Count; i++)
            {
                StringTrigger trigger = Triggers[i];
                FirstChars[i] = trigger.FirstChar;
                if (trigger.MaxLengthToCheck != null && trigger.InitialIndex + trigger.MaxLengthToCheck < MinMaxLengthToCheck)
                    MinMaxLengthToCheck = (int)(trigger.InitialIndex + trigger.MaxLengthToCheck);
            }

            // Relies on the sort by FirstChar; an unsorted list would set MaxChar wrongly.
            MaxChar = FirstChars[FirstChars.Length - 1];
        }


        public void Reset()
        {
            IsFirst = true;
            SetFirstChars();
            Triggers.ForEach(x => x.HitLength = 0);
        }

        #endregion ОСНОВНОЕ
    }
}
