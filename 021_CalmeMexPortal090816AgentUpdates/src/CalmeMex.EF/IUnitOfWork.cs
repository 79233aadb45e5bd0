/*
 * Entity Framework unit of work: a typed DbSet per entity, committed by one SaveChanges.
 */
using System;
using System.Data.Entity;

namespace CalmeMex.EF
{
    public interface IUnitOfWork : IDisposable
    {
        DbSet<T> With<T>() where T : class;

        int SaveChanges();
    }
}
