/*
 * The callback types that the roles and the weapon triggers hand around.
 */
public delegate void VoidDelegate();

public delegate void IntDelegate(int value);
