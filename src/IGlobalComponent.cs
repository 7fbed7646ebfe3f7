/*
 * Marks a component that lives on the global controllers object and outlives scene loads.
 */
public interface IGlobalComponent
{
}
