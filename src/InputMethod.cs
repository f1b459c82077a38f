/*
 * Callback signature that takes an IUserInputData; UserInputListener holds one in its method
 * field.
 */
using UnityEngine;

public delegate void InputMethod (IUserInputData inputData);
