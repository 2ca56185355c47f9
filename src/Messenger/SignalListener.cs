/*
 * Declares the signal handler signature, which receives the sender object and a SignalArgument
 * payload.
 */
using System;
using UnityEngine;

namespace RENNOTIA.Messenger
{

    public delegate void SignalListener(System.Object sender, SignalArgument args);
}
