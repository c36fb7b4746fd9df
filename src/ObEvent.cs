/*
 * Event passed from subjects to observers: a type plus optional payload fields.
 */
using UnityEngine;
namespace Solvenex
{
    public class ObEvent
    {
        public ObEventType type;
        public object obj;
        public int value;
        public string value_str;

    }
}
