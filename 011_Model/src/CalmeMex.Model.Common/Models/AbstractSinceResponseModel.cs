/*
 * Holds one page of items changed or deleted since a timestamp, copies the paging and timestamp
 * from the request, and builds the request for the next page.
 */
using System;
using System.Collections.Generic;

namespace CalmeMex.Model.Common.Models
{
    public abstract class AbstractSinceResponseModel<ChangedType,DeletedType>
    {

        protected AbstractSinceResponseModel()
        {
            // Both lists start empty, so GetNextRequest can read their counts without a null
            // check.
            this.Changed = new List<ChangedType>();
            this.Deleted = new List<DeletedType>();
        }

        protected AbstractSinceResponseModel(SinceRequestModel request) 
			: this()
		{
            this.Pagination = request.Pagination;
            this.Since = request.Since;
		}


        public List<ChangedType> Changed { get; set; }
        public List<DeletedType> Deleted { get; set; }
        public PaginationModel Pagination { get; set; }

        public SinceRequestModel GetNextRequest()
        {
            // A full page in either list means more may follow; Skip 0, Take 50 with 50 changed
            // items yields Skip 50, Take 50.
            if (this.Pagination == null || (this.Changed.Count < this.Pagination.Take && this.Deleted.Count < this.Pagination.Take))
                return null;

            return new SinceRequestModel(
                this.Since,
                this.Pagination.Skip + this.Pagination.Take,
                this.Pagination.Take
            );
        }

        public System.DateTime Since { get; set; }
    }
}
