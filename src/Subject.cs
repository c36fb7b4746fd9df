/*
 * Base for the event subjects. It holds an observer list and calls onNotify on each observer for
 * every event raised through notify, with add, remove and clear managing membership. Each derived
 * singleton builds an ObEvent and passes it to notify.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Solvenex
{
    public class Subject
    {
        protected List<Observer> observers;

        public Subject()
        {
            observers = new List<Observer>();
        }
        /// <summary>
        /// Null entries are skipped, and the last null index seen is removed only after the loop,
        /// so removing it does not shift indices during iteration.
        /// </summary>
        protected virtual void notify(ObEvent obEvent)
        {
            int index = -1;
            for (int i = 0; i < observers.Count; i ++)
            {
                Observer observer = observers[i];
                if (null == observer)
                {
                    index = i;
                    continue;
                }

                observer.onNotify(obEvent);
            }
            if (index != -1)
                observers.RemoveAt(index);
        }

        /// <summary>
        /// 添加观察者
        /// </summary>
        /// <param name="observer"></param>
        public void addObserver(Observer observer)
        {
            // The Contains check makes a repeated add a no-op, so each observer receives each
            // event at most once.
            if (!observers.Contains(observer))
            {
                observers.Add(observer);
            }
        }

        /// <summary>
        /// 移除观察者
        /// </summary>
        /// <param name="observer"></param>
        public void removeObserver(Observer observer)
        {
            observers.Remove(observer);
        }
        /// <summary>
        /// 清空观察者
        /// </summary>
        public void clearObserver()
        {
            observers.Clear();
        }

    }
}
